/*
 * Gives each thread its own Random. Each one is seeded from a shared counter that starts at the
 * tick count and is raised atomically per thread, so threads created in the same tick still get
 * different seeds.
 */
using System.Text;
using System.Threading;


namespace VcrUtilsLib.Helpers.Calculation
{
    public static class RandomsHelper
    {
        private static int seed = System.Environment.TickCount;

        private static readonly ThreadLocal<System.Random> randomWrapper =
            new ThreadLocal<System.Random>(() =>
                new System.Random(Interlocked.Increment(ref seed)));

        public static System.Random GetThreadRandom()
        {
            return randomWrapper.Value;
        }

        /// <summary>
        /// Generates irregular name with length
        /// </summary>
        public static string GetRandomName(int length)
        {
            var threadRandomer = GetThreadRandom();
            var myByte = new byte[length];

            for (int i = 0; i < length; i++)
            {
                //lower case: [97-121]
                myByte[i] = (byte)(threadRandomer.Next(25) + 97);
            }
            var value = new string(Encoding.UTF8.GetChars(myByte));
            return value;
        }
    }
}
