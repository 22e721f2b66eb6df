namespace sf2edit
{
    /// <summary>
    /// use this structure only for load and save in file and recording all data
    /// this structure not use in computing
    /// use only for load data 
    /// </summary>
    unsafe struct sfPresetHeader
    {
        /// <summary>
        /// Name is held in a fixed 20-byte buffer rather than a string so the struct maps directly
        /// onto file bytes.
        /// </summary>
        public fixed byte achPresetName[20];
        public ushort wPreset;
        public ushort wBank;
        /// <summary>
        /// First zone of this preset in the bag list; the next header's index bounds the range.
        /// </summary>
        public ushort wPresetBagNdx;
        public uint dwLibrary;
        public uint dwGenre;
        public uint dwMorphology;

    }

    unsafe struct sfPresetBag
    {
        /// <summary>
        /// Generator and modulator start indexes for this zone; each zone ends where the next bag
        /// begins.
        /// </summary>
        public ushort wGenNdx;
        public ushort wModNdx;

    }

    unsafe struct sfModList
    {
        public ushort sfModSrcOper;
        public ushort sfModDestOper;
        /// <summary>
        /// Signed amount, unlike the unsigned operator fields around it.
        /// </summary>
        public short modAmount;
        public ushort sfModAmtSrcOper;
        public ushort sfModTransOper;

    }

 
}
