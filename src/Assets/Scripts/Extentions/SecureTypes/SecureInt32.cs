/*
 * Holds an int as its value XORed with a random key drawn for each instance, and gives the plain
 * value back only through the implicit conversion to int. Every operator unmasks both sides,
 * computes on plain ints and masks the result again with a new key.
 */
namespace Assets.Scripts.Extentions.SecureTypes
{
    /// <summary>
    /// An int kept masked in memory with a key of its own.
    /// </summary>
    public struct SecureInt32
    {
        private static readonly System.Random KeySource = new System.Random();

        private readonly int _key;
        private readonly int _maskedValue;

        public SecureInt32(int value)
        {
            // Each new instance draws a fresh key, including every operator result, so equal
            // values are stored as different bits.
            _key = KeySource.Next();
            _maskedValue = value ^ _key;
        }

        public static implicit operator SecureInt32(int value)
        {
            return new SecureInt32(value);
        }

        public static implicit operator int(SecureInt32 value)
        {
            // XOR with the same key undoes the masking: (v ^ k) ^ k gives v back.
            return value._maskedValue ^ value._key;
        }

        public static SecureInt32 operator +(SecureInt32 a, SecureInt32 b)
        {
            return (int)a + (int)b;
        }

        public static SecureInt32 operator -(SecureInt32 a, SecureInt32 b)
        {
            return (int)a - (int)b;
        }

        public static bool operator >(SecureInt32 a, SecureInt32 b)
        {
            return (int)a > (int)b;
        }

        public static bool operator <(SecureInt32 a, SecureInt32 b)
        {
            return (int)a < (int)b;
        }

        public override string ToString()
        {
            return ((int)this).ToString();
        }
    }
}
