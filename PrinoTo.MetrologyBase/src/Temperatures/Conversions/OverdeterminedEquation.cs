/*
 * Solves an overdetermined linear system A·x ≈ B by least squares. It forms the normal equations
 * (Aᵀ·A)·x = Aᵀ·B and solves them by Gaussian elimination with back-substitution. The input arrays
 * are not modified. The result always has one entry per column of A.
 */
namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
    public class OverdeterminedEquation
    {
        public static bool Solve(double[,] A, double[] B, out double[] result)
        {
            result = new double[A.GetLength(1)];
            double[,] a = new double[0, 0]; double[,] b = new double[0, 0];
            double[,] c = new double[B.Length, 1];
            for (int i = 0; i < B.Length; i++) c[i, 0] = B[i];
            double[,] d = new double[A.GetLength(1), 1];
            int row = A.GetLength(0);
            int column = A.GetLength(1);

            // a becomes Aᵀ (columns × rows), b becomes Aᵀ·A (columns × columns), and d becomes
            // Aᵀ·B (columns × 1). For one column with A = [1, 2] and B = [2, 4], b is 5, d is 10
            // and x is 2.
            matrixTransport(A, ref a, row, column);
            matrixMul(a, A, out b, column, column, row);
            matrixMul(a, c, out d, column, 1, row);

            double[] tempResult;
            Gauss(b, d, column, column, out tempResult);
            for (int i = 0; i < tempResult.Length; i++)
            {
                result[i] = tempResult[i];
            }

            return true;

        }


        private static void matrixTransport(double[,] matrix, ref double[,] matrixT, int row, int column)
        {
            matrixT = new double[column, row];
            for (int j = 0; j < column; j++)
                for (int i = 0; i < row; i++) matrixT[j, i] = matrix[i, j];
        }
        /// <summary>
        /// The arguments are the row count of A, the column count of B, and the shared inner
        /// dimension, in that order. The product is computed only when A's column count equals B's
        /// row count.
        /// </summary>
        private static bool matrixMul(double[,] A, double[,] B, out double[,] C, int rowA, int columnB, int columnA)
        {
            C = new double[rowA, columnB];
            if (A.GetLength(1) == B.GetLength(0))
            {
                for (int i = 0; i < rowA; i++)
                {
                    for (int j = 0; j < columnB; j++)
                    {
                        C[i, j] = 0;
                        for (int k = 0; k < columnA; k++) C[i, j] += A[i, k] * B[k, j];
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// This works on copies of a and b, so the callers' arrays stay unchanged.
        /// </summary>
        private static bool Gauss(double[,] a, double[,] b, int rowA, int colA, out double[] X)
        {
            X = new double[0];
            double[,] A = new double[rowA, colA];
            double[] B = new double[rowA];
            int n = rowA;
            int m = colA;
            for (int i = 0; i < n; i++)
                for (int j = 0; j < m; j++) A[i, j] = a[i, j];

            for (int i = 0; i < n; i++) B[i] = b[i, 0];

            // Only the starting diagonal is checked for zeros. Elimination uses each row's current
            // pivot as it stands, with no row swaps.
            for (int i = 0; i < n; i++) if (A[i, i] == 0) return false;


            double[] temp = new double[n];
            // Forward elimination makes A upper triangular. The multipliers for column i are all
            // taken before any row changes, and B is updated with the same multipliers.
            for (int i = 0; i < n - 1; i++)
            {
                for (int k = i + 1; k < n; k++)
                {
                    temp[k] = A[k, i] / A[i, i];
                }
                for (int k = i + 1; k < n; k++)
                {
                    for (int j = 0; j < n; j++)
                    {
                        A[k, j] -= temp[k] * A[i, j];
                    }
                    B[k] -= temp[k] * B[i];
                }
            }

            X = new double[n];
            X[n - 1] = B[n - 1] / A[n - 1, n - 1];

            // Back-substitution from the last row upward. Each X[i] uses the X[j] values already
            // found below it.
            for (int i = n - 2; i >= 0; i--)
            {
                double sum = 0; ;
                for (int j = i + 1; j < n; j++)
                {
                    sum = sum + A[i, j] * X[j];
                }
                X[i] = (B[i] - sum) / A[i, i];
            }
            return true;
        }
    }
}
