namespace Scripts.Data
{
    /// <summary>
    /// What a pairing gave: the outcome and, for a bonus, its kind and amount.
    /// </summary>
    public class PairingResult
    {
        public EPairingResult eResult;
        public EPairingBonus eBonus;
        public double bonusValue;
    }
}
