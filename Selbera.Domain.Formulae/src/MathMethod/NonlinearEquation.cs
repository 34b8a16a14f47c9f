using System;

namespace Selbera.Domain.Formulae.MathMethod
{
    public static class NonlinearEquation
    {
        /// <summary>
        /// Newton's method for f(x) = 0 from x0, with the derivative df. Stops when a step is smaller than
        /// precision or after maxIteration steps; iterCount tells how many steps were taken.
        /// </summary>
        public static double NewtonIterativeMethod(double x0, int maxIteration, double precision, out int iterCount, Func<double, double> f, Func<double, double> df)
        {
            double x = x0;
            iterCount = 0;
            while (iterCount < maxIteration)
            {
                iterCount++;
                double step = f(x) / df(x);
                if (double.IsNaN(step) || double.IsInfinity(step))
                    return double.NaN;
                x -= step;
                if (Math.Abs(step) < precision)
                    break;
            }
            return x;
        }
    }
}
