/*
 * Defines the result categories. The family enum holds white, two neutrals and eight hue families,
 * with display names for the neutrals. The sensation enum marks a color as pure or muted. Explicit
 * values fix each stored number.
 */
using System.Runtime.Remoting.Channels;

namespace JaltaVan.Valviza.ColorClasses.Models
{
    public enum  ColorFamily
    {
        Unknown = 0,
        White = 1,
        [System.ComponentModel.DataAnnotations.Display(Name = "Warm Neutral")]  
        WarmNeutral = 2,
        [System.ComponentModel.DataAnnotations.Display(Name = "Cool Neutral")]
        CoolNeutral = 3,
        Orange = 4,
        Red = 5,
        Yellow = 6,
        Lime = 7,
        Green = 8,
        Teal = 9,
        Blue = 10,
        Violet = 11,


    }

    public enum ColorSensation
    {
        Unknown = 0,
        Muted = 1, 
        Pure = 2
    }
}
