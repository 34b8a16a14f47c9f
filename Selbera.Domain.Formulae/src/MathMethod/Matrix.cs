using System;

namespace Selbera.Domain.Formulae.MathMethod
{
    public static class Matrix
    {
        /// <summary>
        /// Least squares solution of the (over)determined system a·x = y through the normal equations
        /// (aᵀa)x = aᵀy, solved by Gaussian elimination (the matrix is symmetric positive definite, so no pivoting). False when there are fewer
        /// rows than unknowns, the sizes disagree, or the normal matrix is singular.
        /// </summary>
        public static bool ResolveOverdeterminedEquations(double[,] a, double[] y, out double[] x)
        {
            int rows = a.GetLength(0);
            int n = a.GetLength(1);
            x = new double[n];
            if (n == 0 || rows < n || y.Length != rows)
                return false;

            double[,] m = new double[n, n + 1];
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    double sum = 0;
                    for (int k = 0; k < rows; k++) sum += a[k, i] * a[k, j];
                    m[i, j] = sum;
                }
                double sy = 0;
                for (int k = 0; k < rows; k++) sy += a[k, i] * y[k];
                m[i, n] = sy;
            }

            // A column whose remaining pivot is negligible against its own norm is dependent on the others.
            double[] norm = new double[n];
            for (int i = 0; i < n; i++) norm[i] = Math.Abs(m[i, i]);
            for (int col = 0; col < n; col++)
            {
                if (double.IsNaN(m[col, col]) || Math.Abs(m[col, col]) <= norm[col] * 1e-12)
                    return false;
                for (int r = col + 1; r < n; r++)
                {
                    double f = m[r, col] / m[col, col];
                    for (int j = col; j <= n; j++) m[r, j] -= f * m[col, j];
                }
            }
            for (int i = n - 1; i >= 0; i--)
            {
                double sum = m[i, n];
                for (int j = i + 1; j < n; j++) sum -= m[i, j] * x[j];
                x[i] = sum / m[i, i];
                if (double.IsNaN(x[i]) || double.IsInfinity(x[i]))
                    return false;
            }
            return true;
        }
    }
}
