/*
 * xUnit tests that drive the sf2edit main form as a user would: type a path, click a button or
 * press Enter, then read back the rows of its ListView. Each test gets a freshly shown form and
 * its own temporary folder, both torn down in Dispose. Test input is a SoundFont image built in
 * memory from nested RIFF chunks and written to that folder. Buttons that open a modal dialog are
 * clicked only after OnDialog has armed a timer that will answer the dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using sf2edit;
using Xunit;

public class Sf2ShowTests : IDisposable
{
    /// <summary>
    /// A unique folder per test instance keeps files written by different tests apart.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "sf2show-" + Guid.NewGuid().ToString("N"));
    readonly Form1 form = new Form1();

    public Sf2ShowTests()
    {
        Directory.CreateDirectory(dir);
        form.Show();
    }

    public void Dispose()
    {
        form.Dispose();
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Only direct children of the form are found; an unknown name yields null.
    /// </summary>
    Control C(string name) { return form.Controls[name]; }

    string[] Rows()
    {
        // Each row becomes its sub-item texts joined by '|', with trailing NULs trimmed so
        // zero-padded names such as "Piano" compare as plain text.
        return ((ListView)C("listView1")).Items.Cast<ListViewItem>()
            .Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text.TrimEnd('\0')))).ToArray();
    }

    string Write(string name, byte[] data)
    {
        string path = Path.Combine(dir, name);
        File.WriteAllBytes(path, data);
        return path;
    }

    // Runs once the modal dialog that the click opens is up, then lets the click return.
    static void OnDialog(Action<Form> act)
    {
        // PerformClick does not return while the dialog is up, so the timer polls every 100 ms
        // from inside the dialog's own message loop.
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms)
            {
                if (f.Modal)
                {
                    // Stopping first ensures the action runs only once, even if it leaves the
                    // dialog open for another tick.
                    timer.Stop();
                    act(f);
                    return;
                }
            }
        };
        timer.Start();
    }

    static byte[] B(params object[] parts)
    {
        // Only string, ushort, int and byte[] are accepted. A bare literal such as 0 is an int and
        // takes four bytes, which is why two-byte fields are cast to ushort.
        return parts.SelectMany(p => p is string s ? Encoding.ASCII.GetBytes(s)
            : p is ushort w ? BitConverter.GetBytes(w)
            : p is int n ? BitConverter.GetBytes(n)
            : (byte[])p).ToArray();
    }

    static byte[] Chunk(string id, params object[] body)
    {
        byte[] data = B(body);
        // The layout is id, four-byte body length, then body. Chunk("ifil", (ushort)2, (ushort)1)
        // gives 12 bytes with length 4.
        return B(id, data.Length, data);
    }

    /// <summary>
    /// Pads to the 20-byte name field with zeros; a longer name makes the array size negative and
    /// throws.
    /// </summary>
    static byte[] Name(string name) { return B(name, new byte[20 - name.Length]); }

    // A small SoundFont: one preset, one instrument, three samples, each list closed by its terminal record.
    static byte[] SoundFont()
    {
        return Chunk("RIFF", "sfbk",
            Chunk("LIST", "INFO", Chunk("ifil", (ushort)2, (ushort)1), Chunk("INAM", "Small bank"),
                Chunk("isng", "EMU8000\0"), Chunk("ICMT", "Made for tests"), Chunk("ISFT", "sf2 test writer v1")),
            Chunk("LIST", "sdta", Chunk("smpl", new byte[8])),
            Chunk("LIST", "pdta",
                Chunk("phdr", Name("Piano"), (ushort)5, (ushort)128, (ushort)0, 0, 0, 0,
                              Name("EOP"), (ushort)0, (ushort)0, (ushort)1, 0, 0, 0),
                Chunk("pbag", (ushort)0, (ushort)0),
                Chunk("pmod", (ushort)1, (ushort)2, (ushort)0xFFFF, (ushort)3, (ushort)4),
                Chunk("pgen", (ushort)43, (ushort)0x7F00),
                Chunk("inst", Name("Inst1"), (ushort)0, Name("EOI"), (ushort)1),
                Chunk("ibag", (ushort)40000, (ushort)1),
                Chunk("imod", (ushort)5, (ushort)6, (ushort)7, (ushort)8, (ushort)9),
                Chunk("igen", (ushort)17, (ushort)0xFF80),
                Chunk("shdr", Sample("S1", 1), Sample("S2", 0x8004), Sample("S3", 3), Sample("EOS", 0))));
    }

    static byte[] Sample(string name, ushort type)
    {
        // Each record is 46 bytes: name, four sample offsets, rate, key 60 and correction 0, link,
        // type. Four records give the shdr size 0xB8.
        return B(Name(name), 0, 10, 2, 8, 44100, new byte[] { 60, 0 }, (ushort)0, type);
    }

    [Fact]
    public void StartShowsTheMainWindow()
    {
        Assert.Equal("sf2show", form.Text);
        Assert.Equal("ファイル選択", C("button1").Text);
        Assert.Equal("開く", C("btnOpen").Text);
        Assert.IsType<TextBox>(C("tbSf2Path"));
        Assert.Equal(new[] { "Chank", "Value", "Start Address", "Size" },
            ((ListView)C("listView1")).Columns.Cast<ColumnHeader>().Select(h => h.Text.Trim()));
    }

    [Fact]
    public void ChooseFileStartsInTheTypedFileFolderAndFillsThePathBox()
    {
        C("tbSf2Path").Text = Write("a.sf2", SoundFont());
        string chosen = Write("b.sf2", SoundFont());
        OnDialog(d =>
        {
            // The dialog is expected to open with "a.sf2" already in its file name box; switching
            // it to b.sf2 shows the chosen file reaches the path box.
            d.Controls.OfType<ComboBox>().Single(c => c.Text == "a.sf2").Text = "b.sf2";
            d.AcceptButton.PerformClick();
        });
        ((Button)C("button1")).PerformClick();
        Assert.Equal(chosen, C("tbSf2Path").Text);
        Assert.True(C("tbSf2Path").Focused);
    }

    [Fact]
    public void OpenAndEnterListEveryChunkAndRecordInFileOrder()
    {
        C("tbSf2Path").Text = Write("small.sf2", SoundFont());
        // OnKeyPress is protected, so reflection is used to send Enter to the path box as a
        // keystroke would.
        typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(C("tbSf2Path"), new object[] { new KeyPressEventArgs('\r') });
        Assert.Equal(19, Rows().Length);
        ((Button)C("btnOpen")).PerformClick();
        // Start is the offset of a chunk's body. For example, ifil's body begins at 0x20: RIFF
        // header 8, "sfbk" 4, LIST header 8, "INFO" 4, ifil header 8. Shdr rows step by 46 bytes
        // (0x182, 0x1B0, 0x1DE), while Size stays the whole chunk's size. The 0xFFFF and 0xFF80
        // inputs show signed and unsigned readings side by side.
        Assert.Equal(new[]
        {
            "RIFF||000008|000232",
            "sfbk LIST||000014|000062",
            "ifil|version 2.1|000020|000004",
            "INAM|Small bank|00002C|00000A",
            "isng|EMU8000|00003E|000008",
            "ICMT|Made for tests|00004E|00000E",
            "ISFT|sf2 test writer v1|000064|000012",
            "sdta smpl||00008A|000008",
            "pdata phdr|presetname='Piano' preset=5 bank=128|0000A6|00004C",
            "pdata pbag|wGenNdx=0 wModNdx=0|0000FA|000004",
            "pdata pmod|sfModSrcOper=1 sfModDestOper=2 modAmount=-1 sfModAmtSrcOper=3 sfModTransOper=4|000106|00000A",
            "pdata pgen|sfGenOper=43 byLo=0 byHi=127 shAmount=32512 wAmount=32512|000118|000004",
            "pdata inst|instname='Inst1'|000124|00002C",
            "pdata ibag|wInstGenNdx=40000 wInstModNdx=1|000158|000004",
            "pdata imod|sfModSrcOper=5 sfModDestOper=6 modAmount=7 sfModAmtSrcOper=8 sfModTransOper=9|000164|00000A",
            "pdata igen|sfGenOper=17 byLo=128 byHi=255 shAmount=-128 wAmount=65408|000176|000004",
            "pdata shdr|samplename='S1' dwSampleRate=44100 type=mono|000182|0000B8",
            "pdata shdr|samplename='S2' dwSampleRate=44100 type=rom left|0001B0|0000B8",
            "pdata shdr|samplename='S3' dwSampleRate=44100 type=unknown(3)|0001DE|0000B8",
        }, Rows());
    }

    [Fact]
    public void OpenRefusesMissingWrongExtensionAndBrokenFiles()
    {
        byte[] sf2 = SoundFont();
        var open = (Button)C("btnOpen");
        C("tbSf2Path").Text = Write("good.sf2", sf2);
        // A good file is loaded first so the empty list that follows proves a failed open clears
        // earlier rows.
        open.PerformClick();
        C("tbSf2Path").Text = Path.Combine(dir, "missing.sf2");
        open.PerformClick();
        Assert.Empty(Rows());

        C("tbSf2Path").Text = Write("good.txt", sf2);
        open.PerformClick();
        Assert.Empty(Rows());

        string message = null;
        OnDialog(d =>
        {
            // The dialog's message is found by scanning its private string fields; message stays
            // null if no dialog appeared.
            message = d.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                .Select(f => f.GetValue(d) as string).FirstOrDefault(v => v == "Wrong sf2 structure");
            d.Close();
        });
        // 400 bytes ends at offset 0x190, inside the first sample header, which starts at 0x182.
        C("tbSf2Path").Text = Write("cut.sf2", sf2.Take(400).ToArray());
        open.PerformClick();
        Assert.Equal("Wrong sf2 structure", message);
        Assert.Empty(Rows());
    }
}
