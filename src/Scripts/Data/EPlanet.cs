namespace Scripts.Data
{
    /// <summary>
    /// Planets in unlock order; a new planet's value is the number of planets already open.
    /// </summary>
    public enum EPlanet
    {
        EARTH,
        MOON,
        MARS,
        VENUS,
        MERCURY,
        JUPITER,
        SATURN,
        URANUS,
        NEPTUNE,
        SUN
    }
}
