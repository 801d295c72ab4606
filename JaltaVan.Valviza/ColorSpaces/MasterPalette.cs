/*
 * Holds four integer components, MP1 to MP4, set by name, by constructor or as a four-element
 * Ordinals array. Color derives it from Lab through LabConverter, and Formatted produces its text
 * form.
 */
using System;
using JaltaVan.Valviza.ColorSpaces.Basics;
using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces
{
    public class MasterPalette : Ordinal<int>, IMasterPalette
    {
        public MasterPalette()
            : base()
        {

        }

        public MasterPalette(int mp1, int mp2, int mp3, int mp4)
            : base()
        {
            MP1 = mp1;
            MP2 = mp2;
            MP3 = mp3;
            MP4 = mp4;
        }

        public MasterPalette(int[] ordinals) : base()
        {
            Ordinals = ordinals;
        }

        /// <summary>
        /// The array order is MP1 to MP4. Get returns a fresh array, and set reads indexes 0 to 3,
        /// throwing IndexOutOfRangeException for a shorter array.
        /// </summary>
        public sealed override int[] Ordinals
        {
            get { return new int[] { MP1, MP2, MP3, MP4 }; }
            set
            {
                MP1 = value[0];
                MP2 = value[1];
                MP3 = value[2];
                MP4 = value[3];
            }
        }

        #region MasterPalette specific methods
        public int MP1 { get; set; }
        public int MP2 { get; set; }
        public int MP3 { get; set; }
        public int MP4 { get; set; }

        /// <summary>
        /// Delegates entirely to MPBasics.GetFormattedMP; this class does no formatting itself.
        /// </summary>
        public String Formatted
        {
            get { return MPBasics.GetFormattedMP(this); }
        }
        #endregion
    }
}
