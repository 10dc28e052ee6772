/*
 * Applies per-pixel and convolution filters to Unity textures, returning a new texture each time.
 * Each public to* method caches its private worker in a static FilterMethod field and hands it to
 * applyFilter. applyFilter reads the source pixels, lets the worker fill a fresh array of the same
 * length, and builds a new Texture2D from it. Convolution workers read neighbours through
 * getIndex, which clamps coordinates. Kernels come from the static tables or from
 * getIdentityMatrix and get2DGaussianMatrix, which can normalize them in place.
 */
using UnityEngine;

/// <summary>
/// Collection of filters
/// </summary>
public static class ImageFilters {
  /// <summary>
  /// Only corner weights are set, +1 and -1, and they sum to 0. A uniform area therefore convolves
  /// to 0 in every channel, alpha included, and normalizeKernel leaves this kernel unchanged.
  /// </summary>
  public static readonly float[][] BoxBlurKernel = new float[][] {
    new float[] {
      1,
      0,
      -1
    },
    new float[3],
    new float[] {
      -1,
      0,
      1
    }
  };

  /// <summary>
  /// Four-neighbour kernel with centre -4; the weights sum to 0, so flat regions become (0,0,0,0).
  /// </summary>
  public static readonly float[][] GaussianKernel32 = new float[][] {
    new float[] {
      0,
      1,
			 0
    },
    new float[] {
      1,
      -4,
			 1
    },
    new float[] {
      0,
      1,
			 0
    }
  };

  /// <summary>
  /// Centre 8 against eight -1 neighbours, sum 0: a pixel equal to all its neighbours gives 0.
  /// </summary>
  public static readonly float[][] OutlineKernel = new float[][] {
    new float[] {
      -1,
      -1,
			 -1
    },
    new float[] {
      -1,
      8,
			 -1
    },
    new float[] {
      -1,
      -1,
			 -1
    }
  };

  /// <summary>
  /// Middle row 2, outer rows -1, sum 0: non-zero only where the centre row differs from the rows
  /// on either side.
  /// </summary>
  public static readonly float[][] HorizontalLineKernel = new float[][] {
    new float[] {
      -1,
      -1,
			 -1
    },
    new float[] {
      2,
      2,
			 2
    },
    new float[] {
      -1,
      -1,
			 -1
    }
  };

  /// <summary>
  /// Middle column 2, outer columns -1, sum 0; the column-wise counterpart of HorizontalLineKernel.
  /// </summary>
  public static readonly float[][] VerticalLineKernel = new float[][] {
    new float[] {
      -1,
      2,
			 -1
    },
    new float[] {
      -1,
      2,
			 -1
    },
    new float[] {
      -1,
      2,
			 -1
    }
  };

  /// <summary>
  /// Weights sum to 1, so flat areas keep their colour while differences from the four neighbours
  /// are amplified.
  /// </summary>
  public static readonly float[][] SharpenKernel = new float[][] {
    new float[] {
      0,
      -1,
			 0
    },
    new float[] {
      -1,
      5,
			 -1
    },
    new float[] {
      0,
      -1,
			 0
    }
  };

  /// <summary>
  /// Each weight is 1/9, so a pixel becomes its 3x3 neighbourhood average; getIdentityMatrix(3)
  /// builds the same values.
  /// </summary>
  public static readonly float[][] MeanKernel = new float[][] {
    new float[] {
      0.11111111f,
      0.11111111f,
			 0.11111111f
    },
    new float[] {
      0.11111111f,
      0.11111111f,
			 0.11111111f
    },
    new float[] {
      0.11111111f,
      0.11111111f,
			 0.11111111f
    }
  };

  /// <summary>
  /// Only offsets (-1,-1) and (+1,+1) carry weight, so the result is their difference and is 0 on
  /// flat areas.
  /// </summary>
  public static readonly float[][] EmbossKernel = new float[][] {
    new float[] {
      -1,
      0,
      0
    },
    new float[3],
    new float[] {
      0,
      0,
			 1
    }
  };

  /// <summary>
  /// Symmetric weights summing to about 1 (4 × 0.0751 + 4 × 0.1238 + 0.2042 ≈ 1.0001), so
  /// brightness and alpha are kept.
  /// </summary>
  public static readonly float[][] GaussianKernel3 = new float[][] {
    new float[] {
      0.07511361f,
      0.1238414f,
      0.07511361f
    },
    new float[] {
      0.1238414f,
      0.20418f,
      0.1238414f
    },
    new float[] {
      0.07511361f,
      0.1238414f,
      0.07511361f
    }
  };

  /// <summary>
  /// Same symmetric form over 5x5; toConvolution centres it with offset 5 / 2 = 2.
  /// </summary>
  public static readonly float[][] GaussianKernel5 = new float[][] {
    new float[] {
      0.002969016f,
      0.01330621f,
      0.02193823f,
      0.01330621f,
      0.002969016f
    },
    new float[] {
      0.01330621f,
      0.05963429f,
      0.09832032f,
      0.05963429f,
      0.01330621f
    },
    new float[] {
      0.02193823f,
      0.09832032f,
      0.1621028f,
      0.09832032f,
      0.02193823f
    },
    new float[] {
      0.01330621f,
      0.05963429f,
      0.09832032f,
      0.05963429f,
      0.01330621f
    },
    new float[] {
      0.002969016f,
      0.01330621f,
      0.02193823f,
      0.01330621f,
      0.002969016f
    }
  };

  public static readonly float[][] GaussianKernel7 = new float[][] {
    new float[] {
      1.965191E-05f,
      0.0002394093f,
      0.001072958f,
      0.001769009f,
      0.001072958f,
      0.0002394093f,
      1.965191E-05f
    },
    new float[] {
      0.0002394093f,
      0.002916602f,
      0.01307131f,
      0.02155094f,
      0.01307131f,
      0.002916602f,
      0.0002394093f
    },
    new float[] {
      0.001072958f,
      0.01307131f,
      0.05858152f,
      0.0965846f,
      0.05858152f,
      0.01307131f,
      0.001072958f
    },
    new float[] {
      0.001769009f,
      0.02155094f,
      0.0965846f,
      0.1592411f,
      0.0965846f,
      0.02155094f,
      0.001769009f
    },
    new float[] {
      0.001072958f,
      0.01307131f,
      0.05858152f,
      0.0965846f,
      0.05858152f,
      0.01307131f,
      0.001072958f
    },
    new float[] {
      0.0002394093f,
      0.002916602f,
      0.01307131f,
      0.02155094f,
      0.01307131f,
      0.002916602f,
      0.0002394093f
    },
    new float[] {
      1.965191E-05f,
      0.0002394093f,
      0.001072958f,
      0.001769009f,
      0.001072958f,
      0.0002394093f,
      1.965191E-05f
    }
  };

  public static readonly float[][] GaussianKernel9 = new float[][] {
    new float[] {
      1.791064E-08f,
      5.931188E-07f,
      7.225666E-06f,
      3.238319E-05f,
      5.339085E-05f,
      3.238319E-05f,
      7.225666E-06f,
      5.931188E-07f,
      1.791064E-08f
    },
    new float[] {
      5.931188E-07f,
      1.96414E-05f,
      0.0002392812f,
      0.001072384f,
      0.001768062f,
      0.001072384f,
      0.0002392812f,
      1.96414E-05f,
      5.931188E-07f
    },
    new float[] {
      7.225666E-06f,
      0.0002392812f,
      0.002915042f,
      0.01306431f,
      0.02153941f,
      0.01306431f,
      0.002915042f,
      0.0002392812f,
      7.225666E-06f
    },
    new float[] {
      3.238319E-05f,
      0.001072384f,
      0.01306431f,
      0.05855018f,
      0.09653293f,
      0.05855018f,
      0.01306431f,
      0.001072384f,
      3.238319E-05f
    },
    new float[] {
      5.339085E-05f,
      0.001768062f,
      0.02153941f,
      0.09653293f,
      0.1591559f,
      0.09653293f,
      0.02153941f,
      0.001768062f,
      5.339085E-05f
    },
    new float[] {
      3.238319E-05f,
      0.001072384f,
      0.01306431f,
      0.05855018f,
      0.09653293f,
      0.05855018f,
      0.01306431f,
      0.001072384f,
      3.238319E-05f
    },
    new float[] {
      7.225666E-06f,
      0.0002392812f,
      0.002915042f,
      0.01306431f,
      0.02153941f,
      0.01306431f,
      0.002915042f,
      0.0002392812f,
      7.225666E-06f
    },
    new float[] {
      5.931188E-07f,
      1.96414E-05f,
      0.0002392812f,
      0.001072384f,
      0.001768062f,
      0.001072384f,
      0.0002392812f,
      1.96414E-05f,
      5.931188E-07f
    },
    new float[] {
      1.791064E-08f,
      5.931188E-07f,
      7.225666E-06f,
      3.238319E-05f,
      5.339085E-05f,
      3.238319E-05f,
      7.225666E-06f,
      5.931188E-07f,
      1.791064E-08f
    }
  };

  /// <summary>
  /// The negative weights total -16 against the centre 16, so the kernel sums to 0 and flat areas
  /// become 0.
  /// </summary>
  public static readonly float[][] LaplacianOfGaussianKernel = new float[][] {
    new float[] {
      0,
      0,
      -1,
      0,
      0
    },
    new float[] {
      0,
      -1,
      -2,
      -1,
      0
    },
    new float[] {
      -1,
      -2,
      16,
      -2,
      -1
    },
    new float[] {
      0,
      -1,
      -2,
      -1,
      0
    },
    new float[] {
      0,
      0,
      -1,
      0,
      0
    }
  };

  /// <summary>
  /// Returns a texture with the given filter applied
  /// </summary>
  /// <param name="source">Source.</param>
  private static Texture2D applyFilter (Texture2D source, FilterMethod filter, params object[] parameters) {
    // applyFilter does not write to the source texture; workers only see the array returned by
    // GetPixels.
    Color[] pixels = null;
    try {
      // GetPixels throws a UnityException for an unreadable texture; the error is logged and the
      // source object itself is returned unfiltered.
      pixels = source.GetPixels();
    } catch ( UnityException e ) {
      Debug.LogError("Error while reading the texture : " + e);
      return source;
    }

    // New colours default to (0,0,0,0), so any pixel a worker leaves unwritten, or every pixel
    // when filter is null, ends up transparent black.
    Color[] newPixels = new Color[pixels.Length];

    if ( filter != null ) {
      filter(source.width, source.height, pixels, ref newPixels, parameters);
    }

    // Apply uploads the pixels given to SetPixels; without it the texture would not show them when
    // rendered.
    Texture2D destTexture = new Texture2D(source.width, source.height);
    destTexture.SetPixels(newPixels);
    destTexture.Apply();
    return destTexture;
  }


  #region Convolution operator
  /// <summary>
	/// Index for an array representing a 2d array
	/// </summary>
	private static int getIndex (int x, int y, int width, int height) {
    // Out-of-range neighbours repeat the edge pixel: with width 4, x = -1 maps to column 0 and x =
    // 5 to column 3.
    return Mathf.Clamp(x, 0, width - 1) + Mathf.Clamp(y, 0, height - 1) * width;
	}
	#endregion

  #region Grayscale Filter
  /// <summary>
  /// Returns a texture with a grayscale filter
  /// </summary>
  /// <param name="source">Source.</param>
  public static Texture2D toGrayscale (Texture2D source) {
    // The delegate is created on the first call and reused afterwards.
    if ( _toGrayscaleMethod == null ) {
      _toGrayscaleMethod = toGrayscale;
    }
    return applyFilter(source, _toGrayscaleMethod);
  }

  private static void toGrayscale (int width, int height, Color[] inPixels, ref Color[] outPixels, params object[] parameters) {
    for ( int x = 0; x < inPixels.Length; x++ ) {
      float grayscale = inPixels[x].grayscale;
      outPixels[x] = new Color(grayscale, grayscale, grayscale, inPixels[x].a);
    }
  }
  #endregion

  /// <summary>
  /// Returns a texture with a threshold
  /// </summary>
  /// <param name="source">Source.</param>
  /// <param name="threshold">Threshold.</param>
  public static Texture2D toThreshold (Texture2D source, float threshold) {
    if ( _toThresholdMethod == null ) {
      _toThresholdMethod = toThreshold;
    }
    return applyFilter(source, _toThresholdMethod, threshold);
  }

  private static void toThreshold (int width, int height, Color[] inPixels, ref Color[] outPixels, params object[] parameters) {
    // The threshold arrives boxed, so the unboxing cast needs the caller to have passed a float.
    float threshold = (float)parameters[0];
    for ( int x = 0; x < inPixels.Length; x++ ) {
      float grayscale = inPixels[x].grayscale;
      // A value equal to the threshold becomes black. Both output colours are opaque, so source
      // alpha is dropped. With threshold 0.5, grayscale 0.5 gives black and 0.51 gives white.
      outPixels[x] = (grayscale <= threshold) ? Color.black : Color.white;
    }
  }

  #region Convolution filter
  /// <summary>
  /// Normalize a kernel
  /// </summary>
  /// <param name="kernel">Kernel.</param>
  private static float[][] normalizeKernel (float[][] kernel) {
    // Weights are divided in place, so the array passed in is changed as well as returned.
    // Normalizing one of the static tables changes it for every later user.
    float sum = getSum(kernel);
    // A kernel whose weights sum to 0 (outline, emboss, line kernels) cannot be scaled to 1 and is
    // left untouched.
    if ( Mathf.Approximately(sum, 0) ) {
      return kernel;
    }
    // A sum within float tolerance of 1 is only logged. An all-ones 3x3 kernel has sum 9, so each
    // weight becomes 1/9.
    if ( !Mathf.Approximately(sum, 1) ) {
      for ( int y = 0; y < kernel.Length; y++ ) {
        for ( int x = 0; x < kernel[y].Length; x++ ) {
          kernel[y][x] /= sum;
        }
      }
    }
    else {
      Debug.LogWarning("Kernel is already normalized");
    }
    return kernel;
  }

  /// <summary>
  /// Returns sum of the kernel
  /// </summary>
  /// <value>The sum.</value>
  private static float getSum (float[][] kernel) {
    float sum = 0;
    for ( int i = 0; i < kernel.Length; i++) {
      foreach ( float value in kernel[i] ) {
        sum += value;
      }
    }
    return sum;
  }

  /// <summary>
  /// Normalize this kernel.
  /// </summary>
  public static float[][] normalize (this float[][] kernel) {
    // Extension form, so the matrix builders and callers can write kernel.normalize().
    return normalizeKernel(kernel);
  }

  /// <summary>
  /// Returns a matrix filled with ones
  /// </summary>
  /// <returns>The matrix.</returns>
  /// <param name="size">Size.</param>
  public static float[][] getIdentityMatrix (int size) {
    return getIdentityMatrix(size, true);
  }
  public static float[][] getIdentityMatrix (int size, bool isNormalize) {
    // Builds size × size ones. Once normalized, each entry is 1 / size², for example 1/9 when size
    // is 3.
    float[][] matrix = new float[size][];
    for ( int x = 0; x < size; x++ ) {
      matrix[x] = new float[size];
      for ( int y = 0; y < size; y++ ) {
        matrix[x][y] = 1f;
      }
    }
    if ( isNormalize ) {
      matrix = matrix.normalize();
    }
    return matrix;
  }
  #endregion

  #region Convolution kernel
  /// <summary>
  /// Returns a 2d Gaussian array of the specified size
  /// </summary>
  /// <param name="theta">Theta.</param>
  /// <param name="size">Size.</param>
  public static float[][] get2DGaussianMatrix (float theta, int size) {
    return get2DGaussianMatrix(theta, size, true);
  }
  public static float[][] get2DGaussianMatrix (float theta, int size, bool isNormalize) {
    float[][] matrix = new float[size][];

    // twoTheta is 2θ², the exponent's denominator. constCoeff scales every weight equally, so
    // after normalization only the exponential shape remains.
    float twoTheta = theta * theta * 2f;
    float constCoeff = 1f / Mathf.Sqrt(Mathf.PI * twoTheta);
    // Offsets run from -halfSize to +halfSize; for size 5 that is -2..2.
    int halfSize = size / 2;

    for ( int x = 0; x < size; x++ ) {
      matrix[x] = new float[size];
      int relX = x - halfSize;

      for ( int y = 0; y < size; y++ ) {
        int relY = y - halfSize;

        float weight;
        // Cells past the centre copy their mirror, which earlier iterations have already filled.
        // For size 5, [3][1] reuses [1][1] and [4][4] reuses [0][0]. The centre row, centre column
        // and first quadrant are computed directly.
        if ( x > halfSize && y < halfSize ) {
          weight = matrix[size - x - 1][y];
        }
        else if ( x < halfSize && y > halfSize ) {
          weight = matrix[x][size - y - 1];
        }
        else if ( x > halfSize && y > halfSize ) {
          weight = matrix[size - x - 1][size - y - 1];
        }
        else {
          // With θ = 1, the centre gets exp(0) = 1 and a diagonal neighbour exp(-2/2) ≈ 0.368,
          // each times constCoeff ≈ 0.399.
          float exp = Mathf.Exp(-((relX * relX + relY * relY) / (twoTheta)));
          weight = constCoeff * exp;
        }
        matrix[x][y] = weight;
      }
    }
    if ( isNormalize ) {
      matrix = matrix.normalize();
    }
    return matrix;
  }
  #endregion

  /// <summary>
  /// Returns a texture with a convolution filter applied
  /// </summary>
  /// <param name="source">Source.</param>
  /// <param name="kernel">Kernel.</param>
  public static Texture2D toConvolution (Texture2D source, float[][] kernel, int passes) {
    if ( _toConvolutionMethod == null ) {
      _toConvolutionMethod = toConvolution;
    }
    // kernel and passes are boxed in this order, and the worker reads them back by position.
    return applyFilter(source, _toConvolutionMethod, kernel, passes);
  }

  private static void toConvolution (int width, int height, Color[] inPixels, ref Color[] outPixels, params object[] parameters) {
    float[][] kernel = (float[][])parameters[0];
    // The kernel is treated as square with kernel.Length rows, centred at kSize / 2. Every
    // channel, alpha included, becomes the weighted sum of the clamped neighbourhood.
    int kSize = kernel.Length;
    int kPasses = (int)parameters[1];

    for ( int p = 0; p < kPasses; p++ ) {
      for ( int i = 0; i < inPixels.Length; i++ ) {
        // Pixels are stored row by row: with width 4, index 6 is column 2 of row 1.
        int px = i % width;
        int py = i / width;

        Color newPixel = new Color(0, 0, 0, 0);
        for ( int j = 0; j < kSize; j++ ) {
          int relY = j - kSize / 2;
          for ( int k = 0; k < kSize; k++ ) {
            int relX = k - kSize / 2;
            // The first kernel index is the row (vertical offset j) and the second the column
            // (horizontal offset k), as the kernel literals are written.
            newPixel += inPixels[getIndex(px + relX, py + relY, width, height)] * kernel[j][k];
          }
        }
        outPixels[i] = newPixel;
      }
      // Copying the output back lets the next pass filter the previous result. The last pass skips
      // the copy because outPixels already holds the result. With zero passes, outPixels stays
      // transparent black.
      if ( p < kPasses - 1 ) {
        for ( int i = 0; i < inPixels.Length; i++ ) {
          inPixels[i] = outPixels[i];
        }
      }
    }
  }

  #region Old film filter
  /// <summary>
  /// Returns a texture with an old film filter applied
  /// </summary>
  /// <param name="source">Source.</param>
  public static Texture2D toOldFilm (Texture2D source) {
    if ( _toOldFilmMethod == null ) {
      _toOldFilmMethod = toOldFilm;
    }
    return applyFilter(source, _toOldFilmMethod);
  }

  private static void toOldFilm (int width, int height, Color[] inPixels, ref Color[] outPixels, params object[] parameters) {
    for ( int i = 0; i < inPixels.Length; i++ ) {
      // Luminance weights are followed by a fixed tint offset, so grayscale 0.5 becomes (0.691,
      // 0.446, 0.279). Results are not clamped here and can fall outside 0..1.
      float grayscale = Vector3.Dot(new Vector3(0.299f, 0.587f, 0.114f), new Vector3(inPixels[i].r, inPixels[i].g, inPixels[i].b));
      Vector3 offset = new Vector3(0.191f, -0.054f, -0.221f);
      Vector3 v = offset + new Vector3(grayscale, grayscale, grayscale);
      outPixels[i] = new Color(v.x, v.y, v.z, inPixels[i].a);
    }
  }
  #endregion

  #region Sketch Filter
  /// <summary>
  /// Returns a texture with a sketch filter of the specified threshold
  /// </summary>
  /// <param name="source">Source.</param>
  /// <param name="threshold">Threshold.</param>
  public static Texture2D toSketch (Texture2D source, float toConvolutionThreshold, float toGrayscaleThreshold, float threshold) {
    if ( _toSketchMethod == null ) {
      _toSketchMethod = toSketch;
    }
    return applyFilter(source, _toSketchMethod, toGrayscaleThreshold, threshold, toConvolutionThreshold);
  }

  private static void toSketch (int width, int height, Color[] inPixels, ref Color[] outPixels, params object[] parameters) {
    // Values are read in the order toSketch boxes them, which differs from its parameter order:
    // grayscale mix, overlay scale, then surface mix.
    float toGrayscaleThreshold = (float)parameters[0];
    float threshold = (float)parameters[1];
    float toConvolutionThreshold = (float)parameters[2];
    for ( int i = 0; i < inPixels.Length; i++ ) {
      Color overlayPixel = inPixels[i];
      // Each pixel is blended toward a fixed mid-gray surface, not toward its neighbours.
      Color srcPixel = new Color(0.5f, 0.5f, 0.5f);

      Vector3 LUM = new Vector3(0.2125f, 0.7154f, 0.0721f);
      Vector3 surface = new Vector3(srcPixel.r, srcPixel.g, srcPixel.b);
      Vector3 overlay = new Vector3(overlayPixel.r, overlayPixel.g, overlayPixel.b) * threshold;
      float dotLUM = Vector3.Dot(overlay, LUM);
      Vector3 grayscale = new Vector3(dotLUM, dotLUM, dotLUM);
      // Vector3.Lerp clamps its factor to 0..1. toGrayscaleThreshold 0 gives the luminance gray
      // and 1 the scaled colour. toConvolutionThreshold 0 makes every pixel 0.5 gray.
      Vector3 tgs = Vector3.Lerp(grayscale, overlay, toGrayscaleThreshold);
      Vector3 ttc = Vector3.Lerp(surface, tgs, toConvolutionThreshold);
      outPixels[i] = new Color(ttc.x, ttc.y, ttc.z, overlayPixel.a);
    }
  }
  #endregion

  #region Normal map filter
  /// <summary>
  /// Returns a texture with a normal map filter applied
  /// </summary>
  /// <param name="source">Source.</param>
  public static Texture2D toNormalMap (Texture2D source) {
    if ( _toNormalMapMethod == null ) {
      _toNormalMapMethod = toNormalMap;
    }
    return applyFilter(source, _toNormalMapMethod);
  }

  private static void toNormalMap (int width, int height, Color[] inPixels, ref Color[] outPixels, params object[] parameters) {
    // The loops stay one pixel inside each edge, so border pixels keep the default transparent
    // black.
    for ( int v = 1; v < height - 1; v++ ) {
      for ( int u = 1; u < width - 1; u++ ) {
        float left = inPixels[getIndex(u - 1, v, width, height)].grayscale;
        float right = inPixels[getIndex(u + 1, v, width, height)].grayscale;
        float bottom = inPixels[getIndex(u, v - 1, width, height)].grayscale;
        float top = inPixels[getIndex(u, v + 1, width, height)].grayscale;
        // The gradient is shifted from -1..1 into 0..1. A flat area gives 0.5, and left 1 with
        // right 0 gives gu 1. Blue and alpha are fixed at 1.
        float gu = 0.5f * (left - right + 1f);
        float gv = 0.5f * (bottom - top + 1f);
        outPixels[getIndex(u, v, width, height)] = new Color(gu, gv, 1f, 1f);
      }
    }
  }
  #endregion

  /// <summary>
  /// Worker delegates, each filled on first use by its public wrapper.
  /// </summary>
  private static FilterMethod _toGrayscaleMethod;
  private static FilterMethod _toThresholdMethod;
  private static FilterMethod _toConvolutionMethod;
  private static FilterMethod _toOldFilmMethod;
  private static FilterMethod _toSketchMethod;
  private static FilterMethod _toNormalMapMethod;

  /// <summary>
  /// Shared worker shape: image size, the source pixels, the output array and filter-specific boxed
  /// arguments. Workers fill the given output array in place.
  /// </summary>
  private delegate void FilterMethod (int width, int height, Color[] inPixels, ref Color[] outPixels, params object[] parameters);
}
