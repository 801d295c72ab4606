namespace JaltaVan.Valviza.Devices.Interfacing
{   public interface ISimpleCalculator
{
    /// <summary>
    /// Sets some geometry properties. Used prior to performing the interpolation.
    /// </summary>
    /// <param name="startWavelength">The wavelenth at which to start.</param>
    /// <param name="wavelengthInterval">The mutual distance between two measurement points.</param>
    /// <param name="endWavelength">The wavelength at which to end.</param>
    void SetReflectionGeometry(int startWavelength, int wavelengthInterval, int endWavelength);
    /// <summary>
    /// Converts a given XYZ array to a Lab array.
    /// </summary>
    /// <param name="XYZ">An array of 3 floats which represents the XYZ color space.</param>
    /// <param name="Lab">An reference to an array of 3 floats which represents the Lab color space.</param>
    void GetLabFromXYZ(double[] XYZ, ref double[] Lab);
    /// <summary>
    /// Converts given reflections to a XYZ array. Inolves the interpolation process using different geometry.
    /// </summary>
    /// <param name="reflections">An array of floats representing the reflections.</param>
    /// <param name="XYZ">An reference to an array of 3 floats representing the XYZ color space.</param>
    void GetXYZFromReflections(double[] reflections, ref double[] XYZ);
    /// <summary>
    /// Converts given Lab arrays to a dE2000 float.
    /// </summary>
    /// <param name="Lab1">An array containing 3 floats representing the Lab color space.</param>
    /// <param name="Lab2">An array containing 3 floats representing the Lab color space.</param>
    /// <param name="dE2000">A reference to a float representing the dE2000 color space.</param>
    void GetdE2000FromLab(double[] Lab1, double[] Lab2, ref double dE2000);
    /// <summary>
    /// Converts given reflections to a subset.
    /// </summary>
    double[] ConvertReflectionRange(double[] reflectance);
}
}
