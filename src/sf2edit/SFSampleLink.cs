/*
 * Sample type codes; each ROM variant adds the 0x8000 bit.
 */
namespace sf2edit
{
    enum SFSampleLink : ushort {monoSample=1, rightSample=2, leftSample=4, linkedSample=8, RomMonoSample=0x8001, RomRightSample=0x8002, RomLeftSample=0x8004, RomLinkedSample=0x8008};

}
