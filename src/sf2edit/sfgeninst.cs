namespace sf2edit
{
    /// <summary>
    /// use this structure only for load and save in file and recording all data
    /// this structure not use in computing
    /// use only for load data 
    /// </summary>
    unsafe struct sfInst
    {

        /// <summary>
        /// Fixed 20-byte name buffer, so the record layout stays the same size whatever the name
        /// length.
        /// </summary>
        public fixed byte achInstName[20];
        /// <summary>
        /// Index into the instrument bag list where this instrument's zones begin; the next
        /// record's index marks the end.
        /// </summary>
        public ushort wInstBagNdx;
    }

    unsafe struct sfInstBag
    {
        /// <summary>
        /// Zone start in the generator list; the following bag's index ends this zone.
        /// </summary>
        public ushort wInstGenNdx;
        public ushort wInstModNdx;

    }

    unsafe struct sfInstModList
    {
        public ushort sfModSrcOper;
        public ushort sfModDestOper;
        public short modAmount;
        public ushort sfModAmtSrcOper;
        public ushort sfModTransOper;

    }

 
}
