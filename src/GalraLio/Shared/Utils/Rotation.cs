/*
 * Lists clockwise rotations in quarter turns, from Absent up to 270 degrees.
 */
namespace GalraLio.Shared.Utils
{
    public enum Rotation
    {
        Absent,
        By90Clockwise,
        By180Clockwise,
        By270Clockwise,
    }
}
