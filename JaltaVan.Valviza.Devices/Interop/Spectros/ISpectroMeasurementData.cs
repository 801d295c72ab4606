using System.Collections.Generic;

namespace JaltaVan.Valviza.Devices.Interop.Spectros
{
    /// <summary>Representation of the measurement caught by the mapping object.</summary>
    public interface ISpectroMeasurementData
    {
        /// <summary>The measurement name, usually an integer represented in string format.</summary>
        string Name { get;}
        
        /// <summary>Either array of reflection values or Lab values.</summary>
        double[] Reflections { get;} 

        /// <summary>Wavelength interval of the measurement between two points.</summary>
        int WavelengthInterval { get;}

        /// <summary>Start wavelength such as 400 for HunterLab.</summary>
        int StartWavelength { get; }

        /// <summary>End wavelength such as 700 for HunterLab.</summary>
        int EndWavelength { get; }
        
        /// <summary>States if the current mapping object is valid, should it have any mapping data.</summary>
        bool Valid { get;}
        
        /// <summary>Lab based on D65/10 representation of the measurement.</summary>
        double[] LabD6510 { get;} 

        /// <summary>Get true if SCE/M1 readings are available within this object.</summary>
        bool HasReflectionsSCE { get; }

        /// <summary>SCE Readings including UV component.</summary>
        double[] ReflectionsSCE { get; }

        /// <summary>get the extended properties the specific driver supports.</summary>
        Dictionary<string, string> MeasurementProperties { get; }

        /// <summary>Get whether the device only supports the LabDL10 and not the reflectance values.</summary>
        bool LabOnly { get; }

        /// <summary>Get the geometry this measurement was performed with.</summary>
        MeasurementDeviceGeometry SpectroGeometry { get; }
    }
}
