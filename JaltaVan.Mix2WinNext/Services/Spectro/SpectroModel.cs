using System.ComponentModel;

using JaltaVan.Mix2WinNext.Common.Attributes;

namespace JaltaVan.Mix2WinNext.Services.Spectro
{
    /// <summary>
    /// Values are explicit and run 0 to 34 without gaps. Add new models at the end and never reuse
    /// a number, since a cast from an integer maps by value. Spectrolino8mm is 0, so
    /// default(SpectroModel) or an unset field reads as that model. BaseMessageIdAttribute is
    /// shared by models that use the same message block. 600001000 covers both Spectrolino entries
    /// and 600002000 the RM400 and RM425. 600005000 covers both CFS57 entries. 600005500 covers the
    /// DF, SF and DC models and Check II Plus. 600006000 covers SP64, CFS58, CI64UV and I1Pro, and
    /// 600015000 covers Ci51 and Ci52. Every other model has its own id. Changing a shared id moves
    /// every model in its group. Description is the display text and need not carry the maker's
    /// name.
    /// </summary>
    public enum SpectroModel
    {
        /// <summary>
        /// Gretag Spectrolino Spectrometer with 8 mm aperture size.
        /// </summary>
        [Description("Spectrolino 8mm")]
        [BaseMessageIdAttribute(600001000)]
        Spectrolino8mm = 0,

        /// <summary>
        /// The spectrolino.
        /// </summary>
        [Description("Spectrolino")]
        [BaseMessageIdAttribute(600001000)]
        Spectrolino = 1,

        /// <summary>
        /// X-Rite RM400 Reflection Spectrometer
        /// </summary>
        [Description("X-Rite RM400")]
        [BaseMessageIdAttribute(600002000)]
        XRiteRM400 = 2,

        /// <summary>
        /// X-Rite RM425 bottom-loading spectrophotometer.
        /// </summary>
        [Description("X-Rite RM425")]
        [BaseMessageIdAttribute(600002000)]
        XRiteRM425 = 3,

        /// <summary>
        /// X-Rite 958 Spectrodensitometer.
        /// </summary>
        [Description("X-Rite 958")]
        [BaseMessageIdAttribute(600003000)]
        XRite958 = 4,

        /// <summary>
        /// X-Rite 961 Spectrodensitometer.
        /// </summary>
        [Description("X-Rite 961")]
        [BaseMessageIdAttribute(600004000)]
        XRite961 = 5,

        /// <summary>
        /// X-Rite CFS57 color formula system.
        /// </summary>
        [Description("X-Rite CFS57")]
        [BaseMessageIdAttribute(600005000)]
        XRiteCFS57 = 6,

        /// <summary>
        /// X-Rite CFS57UX ultraviolet-enhanced color management system.
        /// </summary>
        [Description("X-Rite CFS57UX")]
        [BaseMessageIdAttribute(600005000)]
        XRiteCFS57UX = 7,

        /// <summary>
        /// X-Rite DF100 spectrophotometer.
        /// </summary>
        [Description("DF100")]
        [BaseMessageIdAttribute(600005500)]
        DF100 = 8,

        /// <summary>
        /// X-Rite DF110 dual source spectrophotometer.
        /// </summary>
        [Description("DF110")]
        [BaseMessageIdAttribute(600005500)]
        DF110 = 9,

        /// <summary>
        /// X-Rite DF80.
        /// </summary>
        [Description("DF80")]
        [BaseMessageIdAttribute(600005500)]
        DF80 = 10,

        /// <summary>
        /// Datacolor Spheripili II.
        /// </summary>
        [Description("Check II Plus")]
        [BaseMessageIdAttribute(600005500)]
        CheckIIPlus = 11,

        /// <summary>
        /// X-Rite SP64.
        /// </summary>
        [Description("X-Rite SP64")]
        [BaseMessageIdAttribute(600006000)]
        XRiteSP64 = 12,

        /// <summary>
        /// X-Rite CFS58.
        /// </summary>
        [Description("X-Rite CFS58")]
        [BaseMessageIdAttribute(600006000)]
        XRiteCFS58 = 13,

        /// <summary>
        /// X-Rite CI64UV.
        /// </summary>
        [Description("X-Rite CI64UV")]
        [BaseMessageIdAttribute(600006000)]
        XRiteCI64UV = 14,

        /// <summary>
        /// X-Rite i1Pro.
        /// </summary>
        [Description("X-Rite I1Pro")]
        [BaseMessageIdAttribute(600006000)]
        XRiteI1Pro = 15,

        /// <summary>
        /// SF300.
        /// </summary>
        [Description("SF300")]
        [BaseMessageIdAttribute(600005500)]
        SF300 = 16,

        /// <summary>
        /// SF500.
        /// </summary>
        [Description("SF500")]
        [BaseMessageIdAttribute(600005500)]
        SF500 = 17,

        /// <summary>
        /// SF600.
        /// </summary>
        [Description("SF600")]
        [BaseMessageIdAttribute(600005500)]
        SF600 = 18,

        /// <summary>
        /// DC200.
        /// </summary>
        [Description("DC200")]
        [BaseMessageIdAttribute(600005500)]
        DC200 = 19,

        /// <summary>
        /// DC400.
        /// </summary>
        [Description("DC400")]
        [BaseMessageIdAttribute(600005500)]
        DC400 = 20,

        /// <summary>
        /// DC800.
        /// </summary>
        [Description("DC800")]
        [BaseMessageIdAttribute(600005500)]
        DC800 = 21,

        /// <summary>
        /// Color-Eye 2180.
        /// </summary>
        [Description("Color-Eye 2180")]
        [BaseMessageIdAttribute(600007000)]
        ColorEye2180 = 22,

        /// <summary>
        /// Color-Eye XTH
        /// </summary>
        [Description("Color-Eye XTH")]
        [BaseMessageIdAttribute(600008000)]
        ColorEyeXTH = 23,

        /// <summary>
        /// Color-Eye XTS
        /// </summary>
        [Description("Color-Eye XTS")]
        [BaseMessageIdAttribute(600009000)]
        ColorEyeXTS = 24,

        /// <summary>
        /// X-Rite 552.
        /// </summary>
        [Description("X-Rite 552")]
        [BaseMessageIdAttribute(600010000)]
        XRite552 = 25,

        /// <summary>
        /// X-Rite SP52.
        /// </summary>
        [Description("X-Rite SP52")]
        [BaseMessageIdAttribute(600011000)]
        XRiteSP52 = 26,

        /// <summary>
        /// X-Rite RM61.
        /// </summary>
        [Description("X-Rite RM61")]
        [BaseMessageIdAttribute(600012000)]
        XRiteRM61 = 27,

        /// <summary>
        /// Minolta IO300.
        /// </summary>
        [Description("Minolta IO300")]
        [BaseMessageIdAttribute(600013000)]
        MinoltaIO300 = 28,

        /// <summary>
        /// X-Rite DTP22.
        /// </summary>
        [Description("X-Rite DTP22")]
        [BaseMessageIdAttribute(600014000)]
        XRiteDTP22 = 29,

        /// <summary>
        /// X-Rite Ci51.
        /// </summary>
        [Description("X-Rite Ci51")]
        [BaseMessageIdAttribute(600015000)]
        XRiteCi51 = 30,

        /// <summary>
        /// X-Rite Ci52.
        /// </summary>
        [Description("X-Rite Ci52")]
        [BaseMessageIdAttribute(600015000)]
        XRiteCi52 = 31,

        /// <summary>
        /// X-Rite IVue.
        /// </summary>
        [Description("X-Rite IVue")]
        [BaseMessageIdAttribute(600016000)]
        XRiteIVue = 32,

        /// <summary>
        /// Minolta CM2300d.
        /// </summary>
        [Description("Minolta CM2300d")]
        [BaseMessageIdAttribute(600017000)]
        MinoltaCM2300d = 33,

        /// <summary>
        /// X-Rite ColorI7.
        /// </summary>
        [Description("X-Rite ColorI7")]
        [BaseMessageIdAttribute(600018000)]
        XRiteColorI7 = 34
    }
}
