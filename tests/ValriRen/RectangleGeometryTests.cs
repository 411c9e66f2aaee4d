/*
 * Tests RectangleGeometry: picking rectangles and sizes by area, the area comparers, scaling,
 * converting between rectangles and corner points, point-in-rectangle checks, splitting at a y
 * value, merging vertically touching rectangles, and cutting overlapping rectangles into
 * horizontal bands. The expected values are worked by hand from the inputs.
 */
using System.Collections.Generic;
using System.Drawing;
using ValriRen.Utilities.UI.Drawing;
using Xunit;

namespace Tests.ValriRen
{
    public class RectangleGeometryTests
    {
        readonly RectangleGeometry _geometry = new RectangleGeometry();

        [Fact]
        public void ComparersOrderByAreaAndPickLargestAndSmallest()
        {
            List<Rectangle> rects = new List<Rectangle> { new Rectangle(0, 0, 2, 3), new Rectangle(5, 5, 4, 4), new Rectangle(1, 1, 1, 1) };
            // The areas are 6, 16 and 1, so the 4x4 rectangle is the largest and the 1x1 the
            // smallest.
            Assert.Equal(new Rectangle(5, 5, 4, 4), _geometry.GetLargest(rects));
            Assert.Equal(new Rectangle(1, 1, 1, 1), _geometry.GetSmallest(rects));
            Assert.Equal(new Size(4, 4), _geometry.GetLargest(new List<Size> { new Size(2, 3), new Size(4, 4) }));
            Assert.Equal(new Size(2, 3), _geometry.GetSmallest(new List<Size> { new Size(2, 3), new Size(4, 4) }));
            // An empty list gives the default empty Rectangle, not an exception.
            Assert.Equal(new Rectangle(), _geometry.GetLargest(new List<Rectangle>()));
            // The comparer looks only at area: 2x3 and 3x2 are both 6, so the result is 0 whatever
            // the positions.
            Assert.Equal(0, new CompareRectangleAscending().Compare(new Rectangle(0, 0, 2, 3), new Rectangle(9, 9, 3, 2)));
            // The descending comparer returns 1 when the first size is smaller (area 1 against 4),
            // which sorts larger sizes first.
            Assert.Equal(1, new CompareSizeDescending().Compare(new Size(1, 1), new Size(2, 2)));
            Sides sides = new Sides(1, 2, 3, 4);
            // The constructor arguments go in Left, Top, Right, Bottom order.
            Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { sides.Left, sides.Top, sides.Right, sides.Bottom });
        }

        [Fact]
        public void RectanglesScaleAndGoToPointsAndBack()
        {
            // Going from 100x100 to 200x50 scales x by 2 and y by 0.5, so (10,10,20,20) becomes
            // (20,5,40,10).
            Assert.Equal(new Rectangle(20, 5, 40, 10), _geometry.ScaleRectangle(new Size(100, 100), new Size(200, 50), new Rectangle(10, 10, 20, 20)));
            Point[] points = _geometry.GetPointsFromRectangle(new Rectangle(1, 2, 3, 4));
            // The points run clockwise from the top-left. Right is 1+3=4 and bottom is 2+4=6.
            Assert.Equal(new[] { new Point(1, 2), new Point(4, 2), new Point(4, 6), new Point(1, 6) }, points);
            Assert.Equal(new Rectangle(1, 2, 3, 4), _geometry.GetRectangleFromPoints(points));
            // The points must come in this exact order; swapping the first two gives an empty
            // rectangle.
            Assert.Equal(new Rectangle(), _geometry.GetRectangleFromPoints(new[] { points[1], points[0], points[2], points[3] }));
            // Three points can never form a rectangle.
            Assert.False(_geometry.IsPointsRectangle(new Point[3]));
        }

        [Fact]
        public void PointsInsideAndSplits()
        {
            List<Rectangle> rects = new List<Rectangle> { new Rectangle(0, 0, 10, 10) };
            Assert.True(_geometry.IsPointInside(new Point(5, 5), rects));
            // A point on the left edge (x=0) does not count as inside, so the test is strict.
            Assert.False(_geometry.IsPointInside(new Point(0, 5), rects));
            Assert.False(_geometry.IsPointInside(new Point(15, 5), rects));
            // Only y is tested: 5 lies strictly between 0 and 10, so x=0 does not matter.
            Assert.True(_geometry.IsPointInsideYAxis(new Point(0, 5), rects[0]));
            Assert.False(_geometry.IsPointInsideYAxis(new Point(0, 10), rects[0]));
            // The "on or inside" form accepts the top edge, y=0.
            Assert.True(_geometry.IsPointOnOrInsideYAxis(new Point(0, 0), rects[0]));
            // Splitting at y=4 gives a height-4 piece above and a height-6 piece below; the
            // point's x of 3 is ignored.
            Assert.Equal(new[] { new Rectangle(0, 0, 10, 4), new Rectangle(0, 4, 10, 6) }, _geometry.SplitRectangleAtY(new Point(3, 4), rects[0]));
        }

        [Fact]
        public void TouchingRectanglesMergeAndOverlapsSliceIntoBands()
        {
            List<Rectangle> stacked = new List<Rectangle> { new Rectangle(0, 10, 5, 10), new Rectangle(20, 0, 5, 5), new Rectangle(0, 0, 5, 10) };
            // The two rectangles at x=0 share their x and width and meet at y=10, so they become
            // (0,0,5,20). The separate (20,0,5,5) is left as it is, and the list is replaced
            // through ref.
            _geometry.MergeYAxisIntersectingRectangles(ref stacked);
            Assert.Equal(new[] { new Rectangle(0, 0, 5, 20), new Rectangle(20, 0, 5, 5) }, stacked);

            // The rectangle edges cut y into bands 0-5, 5-10 and 10-15. Within each band, the
            // overlapping x ranges are joined: band 5-10 covers 0 to 15. The rectangle at x=30
            // stays separate in band 0-5.
            List<Rectangle> slices = _geometry.YAxisScanLineSlice(new List<Rectangle> { new Rectangle(0, 0, 10, 10), new Rectangle(5, 5, 10, 10), new Rectangle(30, 0, 5, 5) });
            Assert.Equal(new[]
            {
                new Rectangle(0, 0, 10, 5), new Rectangle(30, 0, 5, 5),
                new Rectangle(0, 5, 15, 5),
                new Rectangle(5, 10, 10, 5),
            }, slices);
        }
    }
}
