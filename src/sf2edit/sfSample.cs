/*
 * Holds one sample header record as a plain value struct; its name lives inline in a fixed byte
 * buffer, so it needs unsafe code.
 */
using System;

namespace sf2edit
{
    unsafe struct sfSample
    {
        /// <summary>
        /// A fixed buffer keeps the 20 name bytes inside the struct instead of a separate array.
        /// </summary>
        public fixed byte achSampleName[20];
        public UInt32 dwStart;
        public UInt32 dwEnd;
        public UInt32 dwStartloop;
        public UInt32 dwEndloop;
        public UInt32 dwSampleRate;
        public byte byOriginalPitch;
        public byte chPitchCorrection;
        public UInt16 wSampleLink;
        public SFSampleLink sfSampleType;
    }
}
