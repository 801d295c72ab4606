/*
 * Holds three integer components, ACC1, ACC2 and ACC3. They can be set one by one, by constructor
 * or as an array through Ordinals, and External returns the text that ACCBasics.ExternalACC builds
 * from them.
 */
using System;
using JaltaVan.Valviza.ColorSpaces.Basics;
using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces
{
    public class ACC : Ordinal<int>, IACC
    {
        public ACC()
            : base()
        {

        }

        public ACC(int acc1, int acc2, int acc3)
            : base()
        {
            ACC1 = acc1;
            ACC2 = acc2;
            ACC3 = acc3;
        }

        public ACC(int[] ordinals) : base()
        {
            Ordinals = ordinals;
        }

        /// <summary>
        /// Each get builds a new array, so editing it leaves the object unchanged. Set reads
        /// indexes 0 to 2 and ignores extra entries, and a shorter array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public sealed override int[] Ordinals
        {
            get { return new int[] { ACC1, ACC2, ACC3 }; }
            set
            {
                ACC1 = value[0];
                ACC2 = value[1];
                ACC3 = value[2];
            }
        }

        #region IACC members
        public int ACC1 { get; set; }
        public int ACC2 { get; set; }
        public int ACC3 { get; set; }
        public String External
        {
            get { return ACCBasics.ExternalACC(this); }
        }
        #endregion
            
    }
}
