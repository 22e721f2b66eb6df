using System;
using System.Windows.Forms;

namespace sf2edit {
    public class Form1 : System.Windows.Forms.Form {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.TextBox tbSf2Path;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button button1;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.listView1 = new System.Windows.Forms.ListView();
            this.tbSf2Path = new System.Windows.Forms.TextBox();
            this.btnOpen = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(12, 81);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(655, 336);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // tbSf2Path
            // 
            this.tbSf2Path.Location = new System.Drawing.Point(12, 12);
            this.tbSf2Path.Name = "tbSf2Path";
            this.tbSf2Path.Size = new System.Drawing.Size(520, 19);
            this.tbSf2Path.TabIndex = 1;
            this.tbSf2Path.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbSf2Path_KeyPress);
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(566, 39);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(75, 23);
            this.btnOpen.TabIndex = 2;
            this.btnOpen.Text = "開く";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(566, 13);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 3;
            this.button1.Text = "ファイル選択";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(679, 504);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.tbSf2Path);
            this.Controls.Add(this.listView1);
            this.Name = "Form1";
            this.Text = "sf2show";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        public Form1() {
            InitializeComponent();
            System.Windows.Forms.ColumnHeader ch1 = new System.Windows.Forms.ColumnHeader();
            ch1.Text = "Chank       ";
            listView1.Columns.Add(ch1);
            System.Windows.Forms.ColumnHeader ch2 = new System.Windows.Forms.ColumnHeader();
            ch2.Text = "Value                                                                                              ";
            listView1.Columns.Add(ch2);
            System.Windows.Forms.ColumnHeader ch3 = new System.Windows.Forms.ColumnHeader();
            ch3.Text = "Start Address";
            listView1.Columns.Add(ch3);
            System.Windows.Forms.ColumnHeader ch4 = new System.Windows.Forms.ColumnHeader();
            ch4.Text = "Size";
            listView1.Columns.Add(ch4);
            listView1.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            listView1.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
        }

        private void addListItem(string c,string v,string start,string size)
        {
            string[] row = {c, v, start, size };
            listView1.Items.Add(new System.Windows.Forms.ListViewItem(row));
        }

        unsafe private static string getAnsiName(IntPtr block, int blockSize, byte* name)
        {
            int max = blockSize - (int)(name - (byte*)block.ToPointer());
            int len = 0;
            while (len < max && name[len] != 0)
            {
                len++;
            }
            return System.Runtime.InteropServices.Marshal.PtrToStringAnsi((IntPtr)name, len);
        }

        private string getAsciiString(byte[] buf,int index)
        {
            var enc = System.Text.Encoding.ASCII;
            return enc.GetString(buf, index, 1024);
        }

unsafe private bool ReadChank(ref int rec,ref byte[] buf, int bufPos, int remain) {
            int chankSize = 0;

            if (rec >= 512)
            {
                return false;
            }

            rec++;
            while (remain > 0)
            {
                if (bufPos < 0)
                {
                    return false;
                }
                byte[] code = new byte[4];
                string chankName = "";

                int readSize = 4;
                code[0] = buf[bufPos];
                code[1] = buf[bufPos + 1];
                code[2] = buf[bufPos + 2];
                code[3] = buf[bufPos + 3];
                chankName = System.Text.Encoding.ASCII.GetString(code);
                bufPos += readSize;
                remain -= readSize;

                switch (chankName)
                {
                    case "LIST":
                        readSize = 4;
                        chankSize = BitConverter.ToInt32(buf, bufPos);
                        bufPos += readSize;
                        remain -= readSize;
                        ReadChank(ref rec, ref buf, bufPos, chankSize);
                        readSize = chankSize;
                        bufPos += readSize;
                        remain -= readSize;
                        continue;
                    case "sfbk":
                        readSize = 4;
                        code[0] = buf[bufPos];
                        code[1] = buf[bufPos + 1];
                        code[2] = buf[bufPos + 2];
                        code[3] = buf[bufPos + 3];
                        chankName += " " + System.Text.Encoding.ASCII.GetString(code);
                        bufPos += readSize;
                        remain -= readSize;

                        readSize = 4;
                        chankSize = BitConverter.ToInt32(buf, bufPos);
                        bufPos += readSize;
                        remain -= readSize;
                        addListItem(chankName, "", bufPos.ToString("X06"), chankSize.ToString("X06"));
                        ReadChank(ref rec, ref buf, bufPos, chankSize);
                        readSize = chankSize;
                        bufPos += readSize;
                        remain -= readSize;
                        continue;
                    case "INFO":
                        ReadChank(ref rec, ref buf, bufPos, chankSize);
                        readSize = chankSize;
                        bufPos += readSize;
                        remain -= readSize;
                        continue;
                    case "ifil":
                        {
                            readSize = 4;
                            chankSize = BitConverter.ToInt32(buf, bufPos);
                            bufPos += readSize;
                            remain -= readSize;

                            short wMajor = BitConverter.ToInt16(buf, bufPos);
                            short wMinor = BitConverter.ToInt16(buf, bufPos + 2);
                            addListItem(chankName, "version " + wMajor.ToString() + "." + wMinor.ToString(), bufPos.ToString("X06"), chankSize.ToString("X06"));
                            bufPos += chankSize;
                            remain -= chankSize;

                            if (remain <= 0)
                            {
                                return true;
                            }
                            continue;
                        }
                    case "iver":
                        {
                            readSize = 4;
                            chankSize = BitConverter.ToInt32(buf, bufPos);
                            bufPos += readSize;
                            remain -= readSize;

                            short wMajor = BitConverter.ToInt16(buf, bufPos);
                            short wMinor = BitConverter.ToInt16(buf, bufPos + 2);
                            addListItem(chankName, "version " + wMajor.ToString() + "." + wMinor.ToString(), bufPos.ToString("X06"), chankSize.ToString("X06"));
                            bufPos += chankSize;
                            remain -= chankSize;

                            if (remain <= 0)
                            {
                                return true;
                            }
                            continue;
                        }
                    case "isng":
                        {
                            readSize = 4;
                            chankSize = BitConverter.ToInt32(buf, bufPos);
                            bufPos += readSize;
                            remain -= readSize;
                            addListItem(chankName, System.Text.Encoding.ASCII.GetString(buf, bufPos, chankSize), bufPos.ToString("X06"), chankSize.ToString("X06"));
                            bufPos += chankSize;
                            remain -= chankSize;

                            if (remain <= 0)
                            {
                                return true;
                            }
                            continue;
                        }
                    case "INAM":
                        {
                            readSize = 4;
                            chankSize = BitConverter.ToInt32(buf, bufPos);
                            bufPos += readSize;
                            remain -= readSize;
                            addListItem(chankName, System.Text.Encoding.ASCII.GetString(buf, bufPos, chankSize), bufPos.ToString("X06"), chankSize.ToString("X06"));
                            bufPos += chankSize;
                            remain -= chankSize;
                            if (remain <= 0)
                            {
                                return true;
                            }
                            continue;
                        }
                    case "irom":
                        {
                            readSize = 4;
                            chankSize = BitConverter.ToInt32(buf, bufPos);
                            bufPos += readSize;
                            remain -= readSize;
                            addListItem(chankName, System.Text.Encoding.ASCII.GetString(buf, bufPos, chankSize), bufPos.ToString("X06"), chankSize.ToString("X06"));
                            bufPos += chankSize;
                            remain -= chankSize;
                            if (remain <= 0)
                            {
                                return true;
                            }
                            continue;
                        }
                    case "ICRD":
                        {
                            readSize = 4;
                            chankSize = BitConverter.ToInt32(buf, bufPos);
                            bufPos += readSize;
                            remain -= readSize;
                            addListItem(chankName, System.Text.Encoding.ASCII.GetString(buf, bufPos, chankSize), bufPos.ToString("X06"), chankSize.ToString("X06"));
                            bufPos += chankSize;
                            remain -= chankSize;
                            if (remain <= 0)
                            {
                                return true;
                            }
                            continue;
                        }
                    case "IENG":
                        {
                            readSize = 4;
                            chankSize = BitConverter.ToInt32(buf, bufPos);
                            bufPos += readSize;
                            remain -= readSize;
                            addListItem(chankName, System.Text.Encoding.ASCII.GetString(buf, bufPos, chankSize), bufPos.ToString("X06"), chankSize.ToString("X06"));
                            bufPos += chankSize;
                            remain -= chankSize;
                            if (remain <= 0)
                            {
                                return true;
                            }
                            continue;
                        }
                    case "IPRD":
                        {
                            readSize = 4;
                            chankSize = BitConverter.ToInt32(buf, bufPos);
                            bufPos += readSize;
                            remain -= readSize;
                            addListItem(chankName, System.Text.Encoding.ASCII.GetString(buf, bufPos, chankSize), bufPos.ToString("X06"), chankSize.ToString("X06"));
                            bufPos += chankSize;
                            remain -= chankSize;
                            if (remain <= 0)
                            {
                                return true;
                            }
                            continue;
                        }
                    case "ICOP":
                        {
                            readSize = 4;
                            chankSize = BitConverter.ToInt32(buf, bufPos);
                            bufPos += readSize;
                            remain -= readSize;
                            addListItem(chankName, System.Text.Encoding.ASCII.GetString(buf, bufPos, chankSize), bufPos.ToString("X06"), chankSize.ToString("X06"));
                            bufPos += chankSize;
                            remain -= chankSize;
                            if (remain <= 0)
                            {
                                return true;
                            }
                            continue;
                        }
                    case "ICMT":
                        {
                            readSize = 4;
                            chankSize = BitConverter.ToInt32(buf, bufPos);
                            bufPos += readSize;
                            remain -= readSize;
                            addListItem(chankName, System.Text.Encoding.ASCII.GetString(buf, bufPos, chankSize), bufPos.ToString("X06"), chankSize.ToString("X06"));
                            bufPos += chankSize;
                            remain -= chankSize;
                            if (remain <= 0)
                            {
                                return true;
                            }
                            continue;
                        }
                    case "ISFT":
                        {
                            readSize = 4;
                            chankSize = BitConverter.ToInt32(buf, bufPos);
                            bufPos += readSize;
                            remain -= readSize;
                            addListItem(chankName, System.Text.Encoding.ASCII.GetString(buf, bufPos, chankSize), bufPos.ToString("X06"), chankSize.ToString("X06"));
                            bufPos += chankSize;
                            remain -= chankSize;
                            if (remain <= 0)
                            {
                                return true;
                            }
                            continue;
                        }
                    case "sdta":
                        readSize = 4;
                        code[0] = buf[bufPos];
                        code[1] = buf[bufPos + 1];
                        code[2] = buf[bufPos + 2];
                        code[3] = buf[bufPos + 3];
                        chankName += " " + System.Text.Encoding.ASCII.GetString(code);
                        bufPos += readSize;
                        remain -= readSize;

                        readSize = 4;
                        chankSize = BitConverter.ToInt32(buf, bufPos);
                        bufPos += readSize;
                        remain -= readSize;
                        addListItem(chankName, "", bufPos.ToString("X06"), chankSize.ToString("X06"));
                        readSize = chankSize;
                        bufPos += readSize;
                        remain -= readSize;
                        return true;
                    case "pdta":

                        readSize = 4;
                        code[0] = buf[bufPos];
                        code[1] = buf[bufPos + 1];
                        code[2] = buf[bufPos + 2];
                        code[3] = buf[bufPos + 3];
                        chankName = "pdata " + System.Text.Encoding.ASCII.GetString(code);
                        bufPos += readSize;
                        remain -= readSize;

                        readSize = 4;
                        chankSize = BitConverter.ToInt32(buf, bufPos);
                        int size = chankSize / 38;
                        if (((chankSize % 38) != 0) || (size < 2))
                        {
                            return false;
                        }
                        bufPos += readSize;
                        remain -= readSize;
                        for (int i = 0; i < size; i++)
                        {
                            int read = 38;
                            IntPtr unmanagedPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(byte)) * read);
                            System.Runtime.InteropServices.Marshal.Copy(buf, bufPos, unmanagedPointer, read);
                            var data = (sfPresetHeader*)unmanagedPointer.ToPointer();
                            string preset = getAnsiName(unmanagedPointer, read, data->achPresetName);
                            if (preset != "EOP")
                            {
                                addListItem(chankName, "presetname='" + preset + "' preset=" + data->wPreset + " bank=" + data->wBank, bufPos.ToString("X06"), chankSize.ToString("X06"));
                            }
                            System.Runtime.InteropServices.Marshal.FreeHGlobal(unmanagedPointer);
                            readSize = read;
                            bufPos += readSize;
                            remain -= readSize;
                        }
                        readSize = 4;
                        code[0] = buf[bufPos];
                        code[1] = buf[bufPos + 1];
                        code[2] = buf[bufPos + 2];
                        code[3] = buf[bufPos + 3];
                        chankName = "pdata " + System.Text.Encoding.ASCII.GetString(code);
                        bufPos += readSize;
                        remain -= readSize;

                        readSize = 4;
                        chankSize = BitConverter.ToInt32(buf, bufPos);
                        size = chankSize / 4;
                        if (((chankSize % 4) != 0) || (size < 1))
                        {
                            return false;
                        }
                        bufPos += readSize;
                        remain -= readSize;
                        for (int i = 0; i < size; i++)
                        {
                            int read = 4;
                            IntPtr unmanagedPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(byte)) * read);
                            System.Runtime.InteropServices.Marshal.Copy(buf, bufPos, unmanagedPointer, read);
                            var data = (sfPresetBag*)unmanagedPointer.ToPointer();
                            addListItem(chankName, "wGenNdx=" + data->wGenNdx + " wModNdx=" + data->wModNdx, bufPos.ToString("X06"), chankSize.ToString("X06"));
                            System.Runtime.InteropServices.Marshal.FreeHGlobal(unmanagedPointer);
                            readSize = read;
                            bufPos += readSize;
                            remain -= readSize;
                        }
                        readSize = 4;
                        code[0] = buf[bufPos];
                        code[1] = buf[bufPos + 1];
                        code[2] = buf[bufPos + 2];
                        code[3] = buf[bufPos + 3];
                        chankName = "pdata " + System.Text.Encoding.ASCII.GetString(code);
                        bufPos += readSize;
                        remain -= readSize;

                        readSize = 4;
                        chankSize = BitConverter.ToInt32(buf, bufPos);
                        size = chankSize / 10;
                        if (((chankSize % 10) != 0) || (size < 1))
                        {
                            return false;
                        }
                        bufPos += readSize;
                        remain -= readSize;
                        for (int i = 0; i < size; i++)
                        {
                            int read = 10;
                            IntPtr unmanagedPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(byte)) * read);
                            System.Runtime.InteropServices.Marshal.Copy(buf, bufPos, unmanagedPointer, read);
                            var data = (sfModList*)unmanagedPointer.ToPointer();
                            addListItem(chankName, "sfModSrcOper=" + data->sfModSrcOper + " sfModDestOper=" + data->sfModDestOper + " modAmount=" + data->modAmount + " sfModAmtSrcOper=" + data->sfModAmtSrcOper + " sfModTransOper=" + data->sfModTransOper, bufPos.ToString("X06"), chankSize.ToString("X06"));
                            System.Runtime.InteropServices.Marshal.FreeHGlobal(unmanagedPointer);
                            readSize = read;
                            bufPos += readSize;
                            remain -= readSize;
                        }
                        readSize = 4;
                        code[0] = buf[bufPos];
                        code[1] = buf[bufPos + 1];
                        code[2] = buf[bufPos + 2];
                        code[3] = buf[bufPos + 3];
                        chankName = "pdata " + System.Text.Encoding.ASCII.GetString(code);
                        bufPos += readSize;
                        remain -= readSize;

                        readSize = 4;
                        chankSize = BitConverter.ToInt32(buf, bufPos);
                        size = chankSize / 4;
                        if (((chankSize % 4) != 0) || (size < 1))
                        {
                            return false;
                        }
                        bufPos += readSize;
                        remain -= readSize;
                        for (int i = 0; i < size; i++)
                        {
                            int read = 4;
                            IntPtr unmanagedPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(byte)) * read);
                            System.Runtime.InteropServices.Marshal.Copy(buf, bufPos, unmanagedPointer, read);
                            var data = (sfGenList*)unmanagedPointer.ToPointer();
                            addListItem(chankName, "sfGenOper=" + data->sfGenOper + " byLo=" + data->genAmount.ranges.byLo+" byHi=" + data->genAmount.ranges.byHi + " shAmount=" + data->genAmount.shAmount + " wAmount=" + data->genAmount.wAmount, bufPos.ToString("X06"), chankSize.ToString("X06"));
                            System.Runtime.InteropServices.Marshal.FreeHGlobal(unmanagedPointer);
                            readSize = read;
                            bufPos += readSize;
                            remain -= readSize;
                        }
                        readSize = 4;
                        code[0] = buf[bufPos];
                        code[1] = buf[bufPos + 1];
                        code[2] = buf[bufPos + 2];
                        code[3] = buf[bufPos + 3];
                        chankName = "pdata " + System.Text.Encoding.ASCII.GetString(code);
                        bufPos += readSize;
                        remain -= readSize;

                        readSize = 4;
                        chankSize = BitConverter.ToInt32(buf, bufPos);
                        bufPos += readSize;
                        remain -= readSize;
                        size = chankSize / 22;
                        if (((chankSize % 22) != 0) || (size < 1))
                        {
                            return false;
                        }
                        for (int i = 0; i < size; i++)
                        {
                            int read = 22;
                            IntPtr unmanagedPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(byte)) * read);
                            System.Runtime.InteropServices.Marshal.Copy(buf, bufPos, unmanagedPointer, read);
                            var data = (sfInst*)unmanagedPointer.ToPointer();
                            string instName = getAnsiName(unmanagedPointer, read, data->achInstName);
                            if (instName != "EOI")
                            {
                                addListItem(chankName, "instname='" + instName + "'", bufPos.ToString("X06"), chankSize.ToString("X06"));
                            }
                            System.Runtime.InteropServices.Marshal.FreeHGlobal(unmanagedPointer);
                            readSize = read;
                            bufPos += readSize;
                            remain -= readSize;
                        }
                        readSize = 4;
                        code[0] = buf[bufPos];
                        code[1] = buf[bufPos + 1];
                        code[2] = buf[bufPos + 2];
                        code[3] = buf[bufPos + 3];
                        chankName = "pdata " + System.Text.Encoding.ASCII.GetString(code);
                        bufPos += readSize;
                        remain -= readSize;

                        readSize = 4;
                        chankSize = BitConverter.ToInt32(buf, bufPos);
                        size = chankSize / 4;
                        if (((chankSize % 4) != 0) || (size < 1))
                        {
                            return false;
                        }
                        bufPos += readSize;
                        remain -= readSize;
                        for (int i = 0; i < size; i++)
                        {
                            int read = 4;
                            IntPtr unmanagedPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(byte)) * read);
                            System.Runtime.InteropServices.Marshal.Copy(buf, bufPos, unmanagedPointer, read);
                            var data = (sfInstBag*)unmanagedPointer.ToPointer();
                            addListItem(chankName, "wInstGenNdx=" + data->wInstGenNdx + " wInstModNdx=" + data->wInstModNdx, bufPos.ToString("X06"), chankSize.ToString("X06"));
                            System.Runtime.InteropServices.Marshal.FreeHGlobal(unmanagedPointer);
                            readSize = read;
                            bufPos += readSize;
                            remain -= readSize;
                        }
                        readSize = 4;
                        code[0] = buf[bufPos];
                        code[1] = buf[bufPos + 1];
                        code[2] = buf[bufPos + 2];
                        code[3] = buf[bufPos + 3];
                        chankName = "pdata " + System.Text.Encoding.ASCII.GetString(code);
                        bufPos += readSize;
                        remain -= readSize;

                        readSize = 4;
                        chankSize = BitConverter.ToInt32(buf, bufPos);
                        size = chankSize / 10;
                        if (((chankSize % 10) != 0) || (size < 1))
                        {
                            return false;
                        }
                        bufPos += readSize;
                        remain -= readSize;
                        for (int i = 0; i < size; i++)
                        {
                            int read = 10;
                            IntPtr unmanagedPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(byte)) * read);
                            System.Runtime.InteropServices.Marshal.Copy(buf, bufPos, unmanagedPointer, read);
                            var data = (sfInstModList*)unmanagedPointer.ToPointer();
                            addListItem(chankName, "sfModSrcOper=" + data->sfModSrcOper + " sfModDestOper=" + data->sfModDestOper + " modAmount=" + data->modAmount + " sfModAmtSrcOper=" + data->sfModAmtSrcOper + " sfModTransOper=" + data->sfModTransOper, bufPos.ToString("X06"), chankSize.ToString("X06"));
                            System.Runtime.InteropServices.Marshal.FreeHGlobal(unmanagedPointer);
                            readSize = read;
                            bufPos += readSize;
                            remain -= readSize;
                        }
                        readSize = 4;
                        code[0] = buf[bufPos];
                        code[1] = buf[bufPos + 1];
                        code[2] = buf[bufPos + 2];
                        code[3] = buf[bufPos + 3];
                        chankName = "pdata " + System.Text.Encoding.ASCII.GetString(code);
                        bufPos += readSize;
                        remain -= readSize;

                        readSize = 4;
                        chankSize = BitConverter.ToInt32(buf, bufPos);
                        size = chankSize / 4;
                        if (((chankSize % 4) != 0) || (size < 1))
                        {
                            return false;
                        }
                        bufPos += readSize;
                        remain -= readSize;
                        for (int i = 0; i < size; i++)
                        {
                            int read = 4;
                            IntPtr unmanagedPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(byte)) * read);
                            System.Runtime.InteropServices.Marshal.Copy(buf, bufPos, unmanagedPointer, read);
                            var data = (sfInstGenList*)unmanagedPointer.ToPointer();
                            addListItem(chankName, "sfGenOper=" + data->sfGenOper + " byLo=" + data->genAmount.ranges.byLo + " byHi=" + data->genAmount.ranges.byHi + " shAmount=" + data->genAmount.shAmount + " wAmount=" + data->genAmount.wAmount, bufPos.ToString("X06"), chankSize.ToString("X06"));
                            System.Runtime.InteropServices.Marshal.FreeHGlobal(unmanagedPointer);
                            readSize = read;
                            bufPos += readSize;
                            remain -= readSize;
                        }
                        readSize = 4;
                        code[0] = buf[bufPos];
                        code[1] = buf[bufPos + 1];
                        code[2] = buf[bufPos + 2];
                        code[3] = buf[bufPos + 3];
                        chankName = "pdata " + System.Text.Encoding.ASCII.GetString(code);
                        bufPos += readSize;
                        remain -= readSize;

                        readSize = 4;
                        chankSize = BitConverter.ToInt32(buf, bufPos);
                        bufPos += readSize;
                        remain -= readSize;
                        size = chankSize / 46;
                        if (((chankSize % 46) != 0) || (size < 1))
                        {
                            return false;
                        }
                        for (int i = 0; i < size; i++)
                        {
                            int read = 46;
                            IntPtr unmanagedPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(byte)) * read);
                            System.Runtime.InteropServices.Marshal.Copy(buf, bufPos, unmanagedPointer, read);
                            var data = (sfSample*)unmanagedPointer.ToPointer();
                            string sampleName = getAnsiName(unmanagedPointer, read, data->achSampleName);
                            if (sampleName != "EOS")
                            {
                                string type;
                                switch( data->sfSampleType)
                                {
                                    case SFSampleLink.monoSample:
                                        type = "mono"; break;
                                    case SFSampleLink.leftSample:
                                        type = "left"; break;
                                    case SFSampleLink.rightSample:
                                        type = "right"; break;
                                    case SFSampleLink.linkedSample:
                                        type = "linked"; break;
                                    case SFSampleLink.RomMonoSample:
                                        type = "rom mono"; break;
                                    case SFSampleLink.RomLeftSample:
                                        type = "rom left"; break;
                                    case SFSampleLink.RomRightSample:
                                        type = "rom right"; break;
                                    case SFSampleLink.RomLinkedSample:
                                        type = "rom linked"; break;
                                    default:
                                        type = "unknown(" + data->sfSampleType + ")"; break;
                                }
                                addListItem(chankName, "samplename='" + sampleName + "' dwSampleRate=" + data->dwSampleRate + " type=" +type, bufPos.ToString("X06"), chankSize.ToString("X06"));
                            }
                            System.Runtime.InteropServices.Marshal.FreeHGlobal(unmanagedPointer);
                            readSize = read;
                            bufPos += readSize;
                            remain -= readSize;
                        }
                        return true;
                }
            }
            
            return true;
        }

        private void OpenSf2()
        {
            if ( ! System.IO.File.Exists(tbSf2Path.Text) )
            {
                return;
            }
            if ( System.IO.Path.GetExtension(tbSf2Path.Text).ToLower() != ".sf2" )
            {
                return;
            }
            var fs = new System.IO.FileStream(tbSf2Path.Text, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            int fileSize = (int)fs.Length;
            byte[] buf = new byte[fileSize];
            byte[] chankName = new byte[5];
            int readSize;

            int remain = fileSize;
            int fileReadPos = 0;
            int rec = 0;

            listView1.BeginUpdate();
            try
            {
                while ((fileReadPos >= 0) && (remain > 0))
                {
                    string chank = "";
                    int chankSize = 0;
                    readSize = fs.Read(buf, fileReadPos, Math.Min(4, remain));
                    chankName[0] = buf[fileReadPos];
                    chankName[1] = buf[fileReadPos + 1];
                    chankName[2] = buf[fileReadPos + 2];
                    chankName[3] = buf[fileReadPos + 3];
                    chankName[4] = 0;
                    chank = System.Text.Encoding.ASCII.GetString(chankName);
                    fileReadPos += readSize;
                    remain -= readSize;
                    readSize = fs.Read(buf, fileReadPos, Math.Min(4, remain));
                    chankSize = BitConverter.ToInt32(buf, fileReadPos);
                    fileReadPos += readSize;
                    remain -= readSize;
                    addListItem(chank, "", fileReadPos.ToString("X06"), chankSize.ToString("X06"));
                    readSize = fs.Read(buf, fileReadPos, Math.Min(chankSize, remain));
                    ReadChank(ref rec,ref buf, fileReadPos, remain);
                    fileReadPos += readSize;
                    remain -= readSize;
                }
            }
            catch
            {
                listView1.Items.Clear();
                MessageBox.Show("Wrong sf2 structure");
            }
            finally
            {
                listView1.EndUpdate();
                fs.Dispose();
            }
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            listView1.Items.Clear();
            OpenSf2();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            openFileDialog1.DefaultExt = "sf2";
            if (System.IO.File.Exists(tbSf2Path.Text))
            {
                openFileDialog1.FileName = tbSf2Path.Text;
                openFileDialog1.InitialDirectory = System.IO.Path.GetDirectoryName(tbSf2Path.Text);
            }
            else
            {
                openFileDialog1.FileName = "";
                openFileDialog1.InitialDirectory = "";
            }
            DialogResult ret = openFileDialog1.ShowDialog();
            if (ret == System.Windows.Forms.DialogResult.OK)
            {
                tbSf2Path.Text = openFileDialog1.FileName;
                tbSf2Path.Focus();
            }
        }

        private void tbSf2Path_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                listView1.Items.Clear();
                OpenSf2();
            }
        }
    }
}
