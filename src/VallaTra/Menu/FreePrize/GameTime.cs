namespace VallaTra.Menu.FreePrize
{
    /// <summary>
    /// A span of time left, in whole seconds rounded up (so a countdown reads 00:00 only when
    /// nothing is left), shown as mm:ss. For example 900 s reads 15:00. Negative spans count as 0.
    /// </summary>
    public struct GameTime
    {
        private readonly int totalSeconds;

        public GameTime(float seconds)
        {
            totalSeconds = seconds > 0f ? (int)System.Math.Ceiling(seconds) : 0;
        }

        public int Minutes
        {
            get
            {
                return totalSeconds / 60;
            }
        }

        public int Seconds
        {
            get
            {
                return totalSeconds % 60;
            }
        }

        public override string ToString()
        {
            return Minutes.ToString("00") + ":" + Seconds.ToString("00");
        }
    }
}
