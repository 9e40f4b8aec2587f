/*
 * A mutable 2D vector whose arithmetic operators always return a new Vector.
 */
namespace Util
{
  /// <summary>
  /// Simple 2D vector.
  /// </summary>
  public class Vector
  {
    public double X { get; set; }
    public double Y { get; set; }

    public Vector() { }

    public Vector(double x, double y)
    {
      X = x;
      Y = y;
    }

    public static Vector operator -(Vector a, Vector b) => new Vector(a.X - b.X, a.Y - b.Y);

    public static Vector operator +(Vector a, Vector b) => new Vector(a.X + b.X, a.Y + b.Y);

    // Dot product
    public static double operator *(Vector a, Vector b) => a.X * b.X + a.Y * b.Y;

    public static Vector operator *(double s, Vector a) => new Vector(s * a.X, s * a.Y);

    /// <summary>
    /// Gives the z part of the 3D cross product. For example, (1,0).Cross((0,1)) = 1, and it is
    /// positive when v lies counterclockwise from this vector.
    /// </summary>
    public double Cross(Vector v) => X * v.Y - Y * v.X;
  }
}
