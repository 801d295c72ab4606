/*
 * Supplies static loop-based helpers for vectors (double[]) and matrices (double[,]): sums, dot
 * products and several matrix products. Most products write into a result passed by ref that the
 * caller has to size; QMatrixDotVector2, QMatrixDotVector through it, and MatrixDotMatrix allocate
 * one. Dimensions are either passed explicitly or derived from array lengths, and base indices let
 * some methods skip leading elements.
 */
namespace JaltaVan.VALTETIA.Acropolis.Engine.Mathematics
{
    internal class Matrix
    {
        /// <summary>
        /// The private constructor leaves only the static members usable.
        /// </summary>
        private Matrix()
        {
        }
        /// <summary>
        /// Adds elements from baseIndex to the end; a baseIndex at or past the length gives 0.
        /// </summary>
        internal static double VectorElementSum2(double[] vec, int baseIndex)
        {
            double num = 0.0;
            int num2 = vec.Length;
            for (int i = baseIndex; i < num2; i++)
            {
                num += vec[i];
            }
            return num;
        }
        /// <summary>
        /// Sum of squares of all elements.
        /// </summary>
        internal static double VectorLengthSquared(double[] vec)
        {
            return Matrix.QVectorDotVector2(vec, vec, 0);
        }
        /// <summary>
        /// The row count is derived as matrix.Length / vector.Length, so the column count must
        /// equal the vector length: a 3×4 matrix with a 4-element vector gives 3 rows. Rows before
        /// rowbase are not written and columns before colbase are left out of each sum.
        /// </summary>
        internal static void QMatrixDotVector2(double[,] matrix, double[] vector, int rowbase, int colbase, ref double[] dotproduct)
        {
            int num = vector.Length;
            int num2 = matrix.Length / num;
            if (dotproduct == null || dotproduct.Length != num2)
            {
                dotproduct = new double[num2];
            }
            for (int i = rowbase; i < num2; i++)
            {
                double num3 = 0.0;
                for (int j = colbase; j < num; j++)
                {
                    num3 += matrix[i, j] * vector[j];
                }
                dotproduct[i] = num3;
            }
        }
        /// <summary>
        /// Runs over vector1's length from baseIndex, so vector2 must be at least that long.
        /// </summary>
        internal static double QVectorDotVector2(double[] vector1, double[] vector2, int baseIndex)
        {
            double num = 0.0;
            int num2 = vector1.Length;
            for (int i = baseIndex; i < num2; i++)
            {
                num += vector1[i] * vector2[i];
            }
            return num;
        }
        /// <summary>
        /// Row vector times matrix: the vector length is the row count, Length divided by it the
        /// column count, and dotproduct must already have that many elements.
        /// </summary>
        internal static void QVectorDotMatrix(double[] vector, double[,] matrix, ref double[] dotproduct)
        {
            int num = vector.Length;
            int num2 = matrix.Length / num;
            for (int i = 0; i < num2; i++)
            {
                double num3 = 0.0;
                for (int j = 0; j < num; j++)
                {
                    num3 += vector[j] * matrix[j, i];
                }
                dotproduct[i] = num3;
            }
        }
        /// <summary>
        /// Uses exact equality, so a NaN to replace is never matched.
        /// </summary>
        internal static void QReplaceVectorElements(double[] vector, double replaceWhat, double replaceBy)
        {
            for (int i = 0; i < vector.Length; i++)
            {
                if (vector[i] == replaceWhat)
                {
                    vector[i] = replaceBy;
                }
            }
        }
        /// <summary>
        /// Computes matrix1 times the transpose of matrix2 only for j ≥ i and copies the upper
        /// triangle into the lower, so the result is right only when the product is symmetric, for
        /// example when both arguments are the same matrix.
        /// </summary>
        internal static void QMatrixDotMatrixTSymm(double[,] matrix1, int matrix1LengthDimension0, double[,] matrix2, int matrix2LengthDimension0, int matrix2LengthDimension1, ref double[,] dotproduct)
        {
            int num = matrix2LengthDimension1;
            int num2 = matrix2LengthDimension0;
            int num3 = matrix1LengthDimension0;
            for (int i = 0; i < num3; i++)
            {
                for (int j = i; j < num2; j++)
                {
                    double num4 = 0.0;
                    for (int k = 0; k < num; k++)
                    {
                        num4 += matrix1[i, k] * matrix2[j, k];
                    }
                    dotproduct[i, j] = num4;
                }
            }
            for (int l = 0; l < num3; l++)
            {
                for (int m = 0; m < l; m++)
                {
                    dotproduct[l, m] = dotproduct[m, l];
                }
            }
        }
        /// <summary>
        /// Reads only the diagonal of matrix2, scaling column j of matrix1 by matrix2[j,j].
        /// </summary>
        internal static void QMatrixDotDiagMatrix(double[,] matrix1, int matrix1LengthDimension0, double[,] matrix2, int matrix2LengthDimension1, ref double[,] dotproduct)
        {
            int num = matrix2LengthDimension1;
            int num2 = matrix1LengthDimension0;
            for (int i = 0; i < num2; i++)
            {
                for (int j = 0; j < num; j++)
                {
                    dotproduct[i, j] = matrix1[i, j] * matrix2[j, j];
                }
            }
        }
        internal static void QMatrixDotVector(double[,] matrix, double[] vector, ref double[] dotproduct)
        {
            Matrix.QMatrixDotVector2(matrix, vector, 0, 0, ref dotproduct);
        }
        /// <summary>
        /// Plain product; the inner dimension is matrix2's row count and dotproduct must be
        /// preallocated.
        /// </summary>
        internal static void QMatrixDotMatrix(double[,] matrix1, int matrix1LengthDimension0, double[,] matrix2, int matrix2LengthDimension0, int matrix2LengthDimension1, ref double[,] dotproduct)
        {
            int num = matrix2LengthDimension0;
            int num2 = matrix2LengthDimension1;
            int num3 = matrix1LengthDimension0;
            for (int i = 0; i < num3; i++)
            {
                for (int j = 0; j < num2; j++)
                {
                    double num4 = 0.0;
                    for (int k = 0; k < num; k++)
                    {
                        num4 += matrix1[i, k] * matrix2[k, j];
                    }
                    dotproduct[i, j] = num4;
                }
            }
        }
        /// <summary>
        /// Replaces whatever array was passed with a new one of the product's size before
        /// multiplying.
        /// </summary>
        internal static void MatrixDotMatrix(double[,] matrix1, int matrix1LengthDimension0, double[,] matrix2, int matrix2LengthDimension0, int matrix2LengthDimension1, ref double[,] dotproduct)
        {
            dotproduct = new double[matrix1LengthDimension0, matrix2LengthDimension1];
            Matrix.QMatrixDotMatrix(matrix1, matrix1LengthDimension0, matrix2, matrix2LengthDimension0, matrix2LengthDimension1, ref dotproduct);
        }
        /// <summary>
        /// Full product with the transpose of matrix2, computing every entry without the symmetry
        /// shortcut.
        /// </summary>
        internal static void QMatrixDotMatrixT(double[,] matrix1, int matrix1LengthDimension0, double[,] matrix2, int matrix2LengthDimension0, int matrix2LengthDimension1, ref double[,] dotproduct)
        {
            int num = matrix2LengthDimension1;
            int num2 = matrix2LengthDimension0;
            int num3 = matrix1LengthDimension0;
            for (int i = 0; i < num3; i++)
            {
                for (int j = 0; j < num2; j++)
                {
                    double num4 = 0.0;
                    for (int k = 0; k < num; k++)
                    {
                        num4 += matrix1[i, k] * matrix2[j, k];
                    }
                    dotproduct[i, j] = num4;
                }
            }
        }
    }
}
