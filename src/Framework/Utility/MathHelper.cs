namespace LanleVan.Framework.Utility
{
    public static class MathHelper
    {
        /// <summary>
        /// a modulo n in [0, n), also for a negative a: Modulo(-1, 3) is 2.
        /// </summary>
        public static int Modulo(int a, int n)
        {
            return ((a % n) + n) % n;
        }
    }
}
