namespace CommonTypes
{
    /// <summary>
    /// A set of enum values kept as the bits of one number, so that it saves as that number.
    /// </summary>
    public class FlagMask<T> where T : System.Enum
    {
        public long Mask;

        public bool IsSet(T flag)
        {
            return (Mask & Bit(flag)) != 0;
        }

        public void SetFlag(T flag)
        {
            Mask |= Bit(flag);
        }

        static long Bit(T flag)
        {
            return 1L << System.Convert.ToInt32(flag);
        }
    }
}
