/*
 * Linear-algebra helpers on plain double arrays: sums, dot products, matrix–vector, vector–matrix
 * and matrix–matrix products, including products with a transposed or diagonal second matrix. Most
 * matrix–matrix methods take their dimensions as arguments and write into a result array the
 * caller supplies. Only QMatrixDotVector2, and through it QMatrixDotVector, and MatrixDotMatrix
 * allocate a result. Row and column counts are not checked against the arrays, so mismatched sizes
 * surface as index exceptions or partly filled results.
 */
namespace JaltaVan.Valviza.ColorCalculations
{
  static class Matrix
  {
    /// <summary>
    /// Sums from baseIndex to the end; a baseIndex at or past the length gives 0.
    /// </summary>
    internal static double VectorElementSum2(double[] vec, int baseIndex)
    {
      double sum = 0;
      for (int i = baseIndex; i < vec.Length; ++i)
      {
        sum += vec[i];
      }

      return sum;
    }

    /// <summary>
    /// Example: [3, 4] gives 9 + 16 = 25.
    /// </summary>
    internal static double VectorLengthSquared(double[] vec)
    {
      return QVectorDotVector2(vec, vec, 0);
    }

    /// <summary>
    /// The row count is derived as matrix.Length / vector.Length, so the matrix must have exactly
    /// vector.Length columns. For example, a 2×3 matrix and a 3-vector give 6 / 3 = 2 rows. Rows
    /// before rowbase keep their previous values, or zero if the array is newly allocated, and
    /// columns before colbase are left out of every sum.
    /// </summary>
    internal static void QMatrixDotVector2(double[,] matrix, double[] vector, int rowbase, int colbase, ref double[] dotproduct)
    {
      int lengthDimension0 = vector.Length;
      int lengthDimension1 = matrix.Length / lengthDimension0;

      if (dotproduct == null || dotproduct.Length != lengthDimension1)
      {
        dotproduct = new double[lengthDimension1];
      }

      for (int i = rowbase; i < lengthDimension1; ++i)
      {
        double sum = 0;

        for (int j = colbase; j < lengthDimension0; ++j)
        {
          sum += matrix[i, j] * vector[j];
        }

        dotproduct[i] = sum;
      }
    }

    /// <summary>
    /// The loop length comes from vector1 alone, so vector2 must be at least as long.
    /// </summary>
    internal static double QVectorDotVector2(double[] vector1, double[] vector2, int baseIndex)
    {
      double sum = 0;
      for (int i = baseIndex; i < vector1.Length; ++i)
      {
        sum += vector1[i] * vector2[i];
      }

      return sum;
    }

    /// <summary>
    /// Computes vectorᵀ × matrix. The matrix must have vector.Length rows, its column count is
    /// derived from Length, and dotproduct must already hold that many elements.
    /// </summary>
    internal static void QVectorDotMatrix(double[] vector, double[,] matrix, ref double[] dotproduct)
    {
      int lengthDimension0 = vector.Length;
      int lengthDimension1 = matrix.Length / lengthDimension0;
      for (int i = 0; i < lengthDimension1; ++i)
      {
        double sum = 0;

        for (int j = 0; j < lengthDimension0; ++j)
        {
          sum += vector[j] * matrix[j, i];
        }

        dotproduct[i] = sum;
      }
    }

    /// <summary>
    /// Matches by exact double equality and changes the array in place.
    /// </summary>
    internal static void QReplaceVectorElements(double[] vector, double replaceWhat, double replaceBy)
    {
      for (int i = 0; i < vector.Length; ++i)
      {
        if (vector[i] == replaceWhat)
        {
          vector[i] = replaceBy;
        }
      }
    }

    /// <summary>
    /// Computes matrix1 × matrix2ᵀ but evaluates only the entries with j ≥ i, then copies them
    /// below the diagonal. It therefore relies on the product being symmetric, as when both
    /// arguments are the same matrix.
    /// </summary>
    internal static void QMatrixDotMatrixTSymm(double[,] matrix1, int matrix1LengthDimension0, double[,] matrix2, int matrix2LengthDimension0, int matrix2LengthDimension1, ref double[,] dotproduct)
    {
      int lengthX = matrix2LengthDimension1;
      int lengthY = matrix2LengthDimension0;

      int lengthDimension0 = matrix1LengthDimension0;

      for (int i = 0; i < lengthDimension0; ++i)
      {
        for (int j = i; j < lengthY; ++j)
        {
          double sum = 0;

          for (int k = 0; k < lengthX; ++k)
          {
            sum += matrix1[i, k] * matrix2[j, k];
          }

          dotproduct[i, j] = sum;
        }
      }

      // Mirrorimage
      for (int i = 0; i < lengthDimension0; ++i)
      {
        for (int j = 0; j < i; ++j)
        {
          dotproduct[i, j] = dotproduct[j, i];
        }
      }
    }

    /// <summary>
    /// Only the diagonal of matrix2 is read: column j of matrix1 is scaled by matrix2[j, j].
    /// Because matrix2 is square here, matrix1 needs at least matrix2LengthDimension1 columns.
    /// </summary>
    internal static void QMatrixDotDiagMatrix(double[,] matrix1, int matrix1LengthDimension0, double[,] matrix2, int matrix2LengthDimension1, ref double[,] dotproduct)
    {
      int lengthDimension1 = matrix2LengthDimension1;

      int lengthDimension0 = matrix1LengthDimension0;

      for (int i = 0; i < lengthDimension0; ++i)
      {
        for (int j = 0; j < lengthDimension1; ++j)
        {
          dotproduct[i, j] = matrix1[i, j] * matrix2[j, j];
        }
      }
    }

    internal static void QMatrixDotVector(double[,] matrix, double[] vector, ref double[] dotproduct)
    {
      QMatrixDotVector2(matrix, vector, 0, 0, ref dotproduct);
    }

    /// <summary>
    /// The standard product: matrix1 needs matrix2LengthDimension0 columns, and dotproduct must be
    /// at least matrix1LengthDimension0 × matrix2LengthDimension1.
    /// </summary>
    internal static void QMatrixDotMatrix(double[,] matrix1, int matrix1LengthDimension0, double[,] matrix2, int matrix2LengthDimension0, int matrix2LengthDimension1, ref double[,] dotproduct)
    {
      int lengthX = matrix2LengthDimension0;
      int lengthY = matrix2LengthDimension1;
      int lengthDimension0 = matrix1LengthDimension0;

      for (int i = 0; i < lengthDimension0; ++i)
      {
        for (int j = 0; j < lengthY; ++j)
        {
          double sum = 0;

          for (int k = 0; k < lengthX; ++k)
          {
            sum += matrix1[i, k] * matrix2[k, j];
          }

          dotproduct[i, j] = sum;
        }
      }
    }

    internal static void MatrixDotMatrix(double[,] matrix1, int matrix1LengthDimension0, double[,] matrix2, int matrix2LengthDimension0, int matrix2LengthDimension1, ref double[,] dotproduct)
    {
      // Replaces whatever array the caller passed, so the result is always exactly sized.
      dotproduct = new double[matrix1LengthDimension0, matrix2LengthDimension1];
      QMatrixDotMatrix(matrix1, matrix1LengthDimension0, matrix2, matrix2LengthDimension0, matrix2LengthDimension1, ref dotproduct);
    }

    /// <summary>
    /// Computes matrix1 × matrix2ᵀ: row i of matrix1 is dotted with row j of matrix2 over matrix2's
    /// column count.
    /// </summary>
    internal static void QMatrixDotMatrixT(double[,] matrix1, int matrix1LengthDimension0, double[,] matrix2, int matrix2LengthDimension0, int matrix2LengthDimension1, ref double[,] dotproduct)
    {
      int lengthX = matrix2LengthDimension1;
      int lengthY = matrix2LengthDimension0;
      int lengthDimension0 = matrix1LengthDimension0;

      for (int i = 0; i < lengthDimension0; ++i)
      {
        for (int j = 0; j < lengthY; ++j)
        {
          double sum = 0;

          for (int k = 0; k < lengthX; ++k)
          {
            sum += matrix1[i, k] * matrix2[j, k];
          }

          dotproduct[i, j] = sum;
        }
      }
    }
  }
}
