/*
 * Divides a straight line into evenly spaced points, including both ends, either for a given
 * segment count or for the fewest segments that are no longer than a maximum length.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace FELibrary
{
    internal class LineSplitter
    {
        public static List<Point> SplitLine(Point startPoint, Point endPoint, int numberOfSegments)
        {
            double xDist = endPoint.X - startPoint.X;
            double yDist = endPoint.Y - startPoint.Y;

            double dx = xDist / numberOfSegments;
            double dy = yDist / numberOfSegments;

            List<Point> resultList = new List<Point>();

            // This yields numberOfSegments + 1 points, so (0,0) to (4,0) with 4 segments gives x =
            // 0, 1, 2, 3, 4.
            for (int i = 0; i <= numberOfSegments; i++)
            {
                double xt = startPoint.X + i * dx;
                double yt = startPoint.Y + i * dy;
                resultList.Add(new Point(xt, yt));
            }

            return resultList;
        }

        public static List<Point> SplitLine(Point startPoint, Point endPoint, double maxSegmentLength)
        {
            double length = Math.Sqrt(Math.Pow((endPoint.X - startPoint.X), 2) + Math.Pow((endPoint.Y - startPoint.Y), 2));

            // The count is rounded up so that no segment exceeds the maximum: a length of 5 with a
            // maximum of 2 gives 3 segments of about 1.67.
            int segmentNumber =(int) Math.Ceiling(length / maxSegmentLength);

            return SplitLine(startPoint, endPoint, segmentNumber);
        }
    }
}
