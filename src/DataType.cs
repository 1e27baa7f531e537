namespace mindeye
{
    /// <summary>
    /// The headset values that Form1.Mean and Form1.StandardDeviation work on.
    /// </summary>
    public enum DataType
    {
        Att, Med, Delta, Tetha, LAlpha, HAlpha, LBeta, HBeta, LGamma, HGamma
    }
}
