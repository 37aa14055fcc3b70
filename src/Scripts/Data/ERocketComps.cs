namespace Scripts.Data
{
    /// <summary>
    /// Rocket components; each value is an index of the planet's saved level array.
    /// </summary>
    public enum ERocketComps
    {
        ENGINE,
        FUEL,
        STREAMLINED,
        WEIGHT
    }
}
