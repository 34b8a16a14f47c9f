/*
 * Horner evaluation with coefficients in lowest-order-first order: {1, 2, 3} at x = 2 runs 3, 8,
 * 17, which equals 1 + 2·2 + 3·4, and an empty array gives 0.
 */
namespace Selbera.Domain.Formulae.MathMethod
{
    internal static class Polynomial
    {
        /// <summary>
        /// Σ coefficients[i]·x^i, by Horner's scheme.
        /// </summary>
        public static double Evaluate(double[] coefficients, double x)
        {
            double sum = 0;
            for (int i = coefficients.Length - 1; i >= 0; i--)
                sum = sum * x + coefficients[i];
            return sum;
        }
    }
}
