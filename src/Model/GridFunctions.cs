/*
 * Builds a flat, row-major grid of LED coordinates in Twinkly space. Index row * width + column
 * holds each point, with X spread over -1..1 and Y falling from 1 on the top row to 0.
 */
namespace Artnet2Twinkly
{
    public static class GridFunctions
    {
        public static Coordinate[] GenerateCoordsArray(int width, int height)
        {
            var coordinates = new Coordinate[width * height];
            for (int row = 0; row < height; row++)
            {
                for (int column = 0; column < width; column++)
                {
                    // A single column sits at X 0 and a single row at Y 0.5. For width 3, column 1
                    // gives -1 + 2 * 1 / 2 = 0.
                    coordinates[row * width + column] = new Coordinate
                    {
                        X = width > 1 ? -1f + 2f * column / (width - 1) : 0f,
                        Y = height > 1 ? 1f - (float)row / (height - 1) : 0.5f,
                        Z = 0f
                    };
                }
            }
            return coordinates;
        }
    }

    public static class GeometricFunctions
    {
    }
}
