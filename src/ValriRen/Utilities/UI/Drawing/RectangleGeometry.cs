/*
 * Provides area-based comparers and rectangle helpers for System.Drawing shapes. The comparers
 * order sizes and rectangles by Width times Height, and RectangleGeometry picks the largest or
 * smallest item by sorting the caller's list with them. YAxisScanLineSlice cuts possibly
 * overlapping rectangles at every top and bottom edge using IsPointInsideYAxis and
 * SplitRectangleAtY. It then merges overlapping pieces within each horizontal band through
 * FindUnions and orders them by X. Other members convert between rectangles and corner points,
 * scale a rectangle between canvas sizes and merge vertically stacked rectangles of equal X and
 * width.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ValriRen.Utilities.UI.Drawing
{
  public class CompareSizeAscending : IComparer<System.Drawing.Size>
  {
    public CompareSizeAscending() {}
      /// <summary>
      /// Orders by area only, so 3x4 (12) sorts after 2x5 (10), while 2x6 and 3x4 compare equal
      /// whatever their shape.
      /// </summary>
      public int Compare(System.Drawing.Size r1, System.Drawing.Size r2 )
      {
        int r_area1 = r1.Width * r1.Height;
        int r_area2 = r2.Width * r2.Height;
        int comparison = 0;
        if (r_area1 < r_area2) { comparison = -1; }
        if (r_area1 == r_area2) { comparison = 0; }
        if (r_area1 > r_area2) { comparison = 1; }

        return (comparison);
      }
  }

  public class CompareSizeDescending : IComparer<System.Drawing.Size>
  {
    public CompareSizeDescending() { }      
    /// <summary>
    /// The parameters are named in swapped order, so the same area test gives the reverse result:
    /// 3x4 against 2x5 returns -1, which puts larger areas first.
    /// </summary>
    public int Compare(System.Drawing.Size r2, System.Drawing.Size r1)
    {
      int r_area1 = r1.Width * r1.Height;
      int r_area2 = r2.Width * r2.Height;
      int comparison = 0;
      if (r_area1 < r_area2) { comparison = -1; }
      if (r_area1 == r_area2) { comparison = 0; }
      if (r_area1 > r_area2) { comparison = 1; }

      return (comparison);
    }
  }


  public class CompareRectangleAscending : IComparer<System.Drawing.Rectangle>
  {
    public CompareRectangleAscending() { }
    /// <summary>
    /// Position is ignored; only Width times Height is compared, so equal areas return 0.
    /// </summary>
    public int Compare(System.Drawing.Rectangle r1, System.Drawing.Rectangle r2)
    {
      int r_area1 = r1.Width * r1.Height;
      int r_area2 = r2.Width * r2.Height;
      int comparison = 0;
      if (r_area1 < r_area2) { comparison = -1; }
      if (r_area1 == r_area2) { comparison = 0; }
      if (r_area1 > r_area2) { comparison = 1; }

      return (comparison);
    }
  }

  public class CompareRectangleDescending : IComparer<System.Drawing.Rectangle>
  {
    public CompareRectangleDescending() { }
    /// <summary>
    /// Uses the same swapped parameter names as CompareSizeDescending, which puts the largest area
    /// first.
    /// </summary>
    public int Compare(System.Drawing.Rectangle r2, System.Drawing.Rectangle r1)
    {
      int r_area1 = r1.Width * r1.Height;
      int r_area2 = r2.Width * r2.Height;
      int comparison = 0;
      if (r_area1 < r_area2) { comparison = -1; }
      if (r_area1 == r_area2) { comparison = 0; }
      if (r_area1 > r_area2) { comparison = 1; }

      return (comparison);
    }
  }


  public class Sides
  {
    private int _top;
    private int _left;
    private int _right;
    private int _bottom;

    public int Top
    {
      get
      {
        return (this._top);
      }
      set
      {
        _top = value;
      }
    }

    public int Left
    {
        get
        {
            return (this._left);
        }
        set
        {
            _left = value;
        }
    }

    public int Right
    {
        get
        {
            return (this._right);
        }
        set
        {
            _right = value;
        }
    }

    public int Bottom
    {
        get
        {
            return (this._bottom);
        }
        set
        {
            _bottom = value;
        }
    }

    /// <summary>
    /// Argument order is left, top, right, bottom.
    /// </summary>
    public Sides(int left, int top, int right, int bottom)
    {
      this.Top = top;
      this.Left = left;
      this.Right = right;
      this.Bottom = bottom;
    }

    public Sides()
    {
        this.Top = 0;
        this.Left = 0;
        this.Right = 0;
        this.Bottom = 0;
    }
    
  }

  public class RectangleGeometry
  {
    /// <summary>
    /// Sorts the caller's list in place, then returns the first item. Among equal areas the one
    /// returned is not fixed, because List.Sort is not stable. An empty list gives a default
    /// Rectangle.
    /// </summary>
    public System.Drawing.Rectangle GetLargest(List<System.Drawing.Rectangle> rects )
    {
      if (rects.Count > 0)
      {
        rects.Sort(new CompareRectangleDescending());
        return (rects[0]);
      }

      return (new System.Drawing.Rectangle());
    }

    /// <summary>
    /// Works like GetLargest but sorts ascending, so rects[0] has the smallest area; this also
    /// reorders the caller's list.
    /// </summary>
    public System.Drawing.Rectangle GetSmallest(List<System.Drawing.Rectangle> rects)
    {
      if (rects.Count > 0)
      {
        rects.Sort(new CompareRectangleAscending());
        return (rects[0]);
      }

      return (new System.Drawing.Rectangle());
    }

    /// <summary>
    /// The Size overloads mirror the Rectangle versions and return a default Size for an empty
    /// list.
    /// </summary>
    public System.Drawing.Size GetLargest(List<System.Drawing.Size> rects)
    {
      if (rects.Count > 0)
      {
        rects.Sort(new CompareSizeDescending());
        return (rects[0]);
      }

      return (new System.Drawing.Size());
    }

    public System.Drawing.Size GetSmallest(List<System.Drawing.Size> rects)
    {
      if (rects.Count > 0)
      {
        rects.Sort(new CompareSizeAscending());
        return (rects[0]);
      }

      return (new System.Drawing.Size());
    }

    /// <summary>
    /// Scales about the origin by the new/old width and height ratios, so the position scales too.
    /// Example: old 100x100, new 200x50 and a rectangle at (10,10) of size 20x20 give corners
    /// (20,5), (60,5), (60,15), (20,15), so the result is (20,5) of size 40x10. Point.Ceiling
    /// rounds each corner up, so 5.5 becomes 6.
    /// </summary>
    public System.Drawing.Rectangle ScaleRectangle(System.Drawing.Size old_canval_size, System.Drawing.Size new_canvas_size, System.Drawing.Rectangle rectangle)
    {
      Matrix m = new Matrix();
      float w_ratio = (float)new_canvas_size.Width / (float)old_canval_size.Width;
      float h_ratio = (float)new_canvas_size.Height / (float)old_canval_size.Height;
      m.Scale(w_ratio, h_ratio, MatrixOrder.Append);

      Form w = new Form();
      Graphics g = w.CreateGraphics();
      g.Transform = m;

      System.Drawing.Drawing2D.GraphicsPath p = new GraphicsPath();
      // AddRectangle stores the corners clockwise from the top-left, which is the order
      // GetRectangleFromPoints expects.
      p.AddRectangle(rectangle);
      p.Transform(m);

      /* 4 points in the rectangle */
      Point[] points = new Point[4];

      if (p.PathPoints.Length == 4)
      {
        for (int i = 0; i < p.PathPoints.Length; i++)
        {
          points[i] = System.Drawing.Point.Ceiling(p.PathPoints[i]);
        }
      }
      else
      {
        // Any other point count falls back to four points at the origin, which IsPointsRectangle
        // accepts, so the result is an empty rectangle.
        for (int i = 0; i < points.Length; i++)
        {
          points[i] = new Point();
        }        
      }

      System.Drawing.Rectangle r = this.GetRectangleFromPoints(points);

      g.Dispose();
      w.Dispose();
      p.Dispose();
      m.Dispose();

      return (r);
    }

    /// <summary>
    /// Corners are returned clockwise from the top-left; this order round-trips through
    /// GetRectangleFromPoints.
    /// </summary>
    public System.Drawing.Point[] GetPointsFromRectangle(System.Drawing.Rectangle rect)
    {
      Point[] points = new Point[]
             {
                 new Point(rect.X, rect.Y),      // Top-left
                 new Point(rect.Right, rect.Y),  // Top-right
                 new Point(rect.Right, rect.Bottom),  // Botton-right
                 new Point(rect.X, rect.Bottom)  // Bottom-left
             };

      return (points);
    }

    /// <summary>
    /// Accepts only four points in clockwise order from the top-left with axis-aligned edges. The
    /// points need not differ, so four equal points pass, while the same corners listed
    /// counterclockwise fail.
    /// </summary>
    public bool IsPointsRectangle(System.Drawing.Point[] points)
    {
      bool rect = false;

      if (points.Length == 4)
      {
        if (points[0].X == points[3].X && points[0].Y == points[1].Y && points[1].X == points[2].X
            && points[2].Y == points[3].Y)
        {
          rect = true;
        }
      }
      return (rect);
    }

    public Rectangle GetRectangleFromPoints(System.Drawing.Point[] points)
    {
      if (this.IsPointsRectangle(points))
      {
        // Points 0 and 2 are taken as the top-left and bottom-right corners; if point 2 lies left
        // of or above point 0, FromLTRB gives a negative width or height.
        return (System.Drawing.Rectangle.FromLTRB(points[0].X, points[0].Y, points[2].X, points[2].Y));
      }

      return (new System.Drawing.Rectangle());
    }

    /// <summary>
    /// Returns true at the first rectangle that contains the point, counting left and top edges as
    /// inside and right and bottom edges as outside. A point with X or Y equal to 0 is never
    /// reported inside.
    /// </summary>
    public bool IsPointInside(System.Drawing.Point point, List<System.Drawing.Rectangle> rects)
    {
      bool inside = false;
      foreach (System.Drawing.Rectangle rect in rects)
      {
        if (point.X != 0 && point.Y != 0)
        {
          if (rect.Contains(point))
          {
            inside = true;
            break;
          }
        }
      }

      return (inside);
    }

    /* rect is spliced at point */
    /* 
     *         top
     * left -------------- right
     *         bottom
     */
    public System.Drawing.Rectangle[] SplitRectangleAtY(System.Drawing.Point point, System.Drawing.Rectangle rect )
    {
      // Point.X is ignored. Example: a rectangle at (0,10) of size 50x30 split at Y 25 gives
      // (0,10) 50x15 and (0,25) 50x15. Point.Y must lie between rect.Y and rect.Bottom or one
      // height comes out negative; YAxisScanLineSlice checks this first with IsPointInsideYAxis.
      System.Drawing.Rectangle[] arra = new Rectangle[2];

      arra[0] = new System.Drawing.Rectangle(rect.Location, 
        new System.Drawing.Size(rect.Width, point.Y - rect.Location.Y));
      
      arra[1] = new System.Drawing.Rectangle(new System.Drawing.Point(rect.Location.X, point.Y),
        new System.Drawing.Size(rect.Width, rect.Bottom - point.Y));


      return (arra);
    }


      /* if two rectangles touch along the y axis with the same x and width, merge into one rectangle */

    public void MergeYAxisIntersectingRectangles(ref List<System.Drawing.Rectangle> rectangles)
    {
      // Because the list is passed by ref, each merge builds a new list and assigns it to the
      // caller's variable; the list object first passed in is not modified.
      int i_rectangles_count = rectangles.Count;
      int count_gc = i_rectangles_count;


      List<System.Drawing.Rectangle> rect_gc = new List<System.Drawing.Rectangle>();

      int found_i = -1;
      
      /*
       *  Rectangle i = rectangles[i] 
       *    for each remaining rectangle j that intersects with i
       *      compute rectangle union between i and j 
       *      remove j and i and add association j with i 
       *      go back for i
       * 
       * */

      for (int i = 0; i < i_rectangles_count; i++)
      {
        System.Drawing.Rectangle r = new System.Drawing.Rectangle();

        for (int j = 0; j < count_gc; j++)
        {
          if (j != i)
          {
            // Matches when the bottom of i equals the top of j or the other way round. With equal
            // X and width the union is exact, so (0,0) 10x5 and (0,5) 10x5 become (0,0) 10x10.
            // Overlapping rectangles do not match here.
            if (rectangles[i].Bottom == rectangles[j].Y || rectangles[i].Y == rectangles[j].Bottom)
            {
              if (rectangles[i].X == rectangles[j].X && rectangles[i].Width == rectangles[j].Width)
              {
                r = System.Drawing.Rectangle.Union(rectangles[i], rectangles[j]);
                found_i = j;
                break;
              }
            }
          }
        }
        /* aggregate the rectangles together and carry on with 
           slicing operation */

        if (found_i > -1)
        {
          // The union goes first, and every rectangle other than i and j follows in its old order.
          rect_gc = new List<System.Drawing.Rectangle>();
          rect_gc.Add(r);
          for (int j = 0; j < rectangles.Count; j++)
          {
            if (j != i && j != found_i)
            {
              rect_gc.Add(rectangles[j]);
            }
          }
          rectangles = rect_gc;
          i_rectangles_count = rectangles.Count;
          count_gc = i_rectangles_count;

          // Set to -1 so the loop increment restarts the scan at index 0 over the shorter list.
          // The method ends only after a full pass finds no pair, so a stack of three or more
          // rectangles merges into one.
          i = -1;
          found_i = -1;
        }
      }    

      return;
    }


    public bool IsPointInsideYAxis(System.Drawing.Point point, System.Drawing.Rectangle rect)
    {
      // Tests only the Y range and excludes both edges; X is ignored, and a point on the top or
      // bottom edge does not count as inside.
      return ( (rect.Y  < point.Y && rect.Bottom > point.Y)  );
    }

    public bool IsPointOnOrInsideYAxis(System.Drawing.Point point, System.Drawing.Rectangle rect)
    {
      // Rectangle.Contains checks X as well as Y and includes the top and left edges but not the
      // bottom and right edges.
      return ((rect.Contains(point)));
    }

    /// <summary>
    /// Returns the distinct top edges, plus the bottom edges when both_axis is set, in first-seen
    /// order and unsorted.
    /// </summary>
    private List<int> GetRectangleYAxis(List<System.Drawing.Rectangle> rectangles, bool both_axis)
    {
      List<int> axises = new List<int>();

      foreach (System.Drawing.Rectangle r in rectangles)
      {
        if (axises.Contains(r.Y) == false)
        {
          axises.Add(r.Y);
        }

        if (both_axis)
        {
          if (axises.Contains(r.Bottom) == false)
          {
            axises.Add(r.Bottom);
          }
        }
      }
      return (axises);
    }


    /// <summary>
    /// Works like GetRectangleYAxis, using left edges and, with both_axis, right edges.
    /// </summary>
    private List<int> GetRectangleXAxis(List<System.Drawing.Rectangle> rectangles, bool both_axis)
    {
      List<int> axises = new List<int>();

      foreach (System.Drawing.Rectangle r in rectangles)
      {
        if (axises.Contains(r.X) == false)
        {
          axises.Add(r.X);
        }

        if (both_axis)
        {
          if (axises.Contains(r.Right) == false)
          {
            axises.Add(r.Right);
          }
        }
      }
      return (axises);
    }


    /// <summary>
    /// Repeatedly finds the first pair of rectangles whose areas overlap, replaces the pair with
    /// their bounding Union and scans again until no pair overlaps. Rectangles that only share an
    /// edge are not merged by IntersectsWith. The input list is not changed; a new list is returned
    /// when any merge happened.
    /// </summary>
    private List<System.Drawing.Rectangle> FindUnions( List<System.Drawing.Rectangle> rects )
    {
      List<System.Drawing.Rectangle> AggregatedRects = new List<System.Drawing.Rectangle>();

      int c = rects.Count;
      int c_gb = rects.Count;

      for (int i = 0; i < c; i++)
      {
        for (int j = 0; j < c_gb; j++)
        {
          if (i != j)
          {
            if (rects[i].IntersectsWith(rects[j]))
            {
              System.Drawing.Rectangle r = System.Drawing.Rectangle.Union(rects[i], rects[j]);
              AggregatedRects.Add(r);
              for (int k = 0; k < rects.Count; k++)
              {
                if (k != i && k != j)
                {
                  AggregatedRects.Add(rects[k]);
                }
              }
              // rects now names the merged list; AggregatedRects is replaced by a fresh list
              // below, so the two never share an object afterwards.
              rects = AggregatedRects;
              break;
            }
          }
          if (AggregatedRects.Count > 0)
          {
            break;
          }
        }

        if (AggregatedRects.Count > 0)
        {
          AggregatedRects = new List<System.Drawing.Rectangle>();
          // After the increment the next pass starts at i = 1, but index 0 is still tested against
          // every other index through j.
          i = 0;
          c = rects.Count;
          c_gb = rects.Count;
        }
      }
      return (rects);
    }

    /*
     * 
     *  I is an array of X-axises
     *  PI is an array of X-axises
     *  S is the set of rectangles that intersect PI
     *  VS is the set of vertical slices of rectangles in S
     *  
     *  process
     *  create an array of Y-axises from all our 
     *  Rectangles
     *  for each Yaxis I
     *  create vertical slices VS of all rectangles intersecting yaxis I
     *  get the union of the slices ou
     *  slice rectangles along yaxises for each xaxis in new set 
     *  
     */

    public List<System.Drawing.Rectangle> YAxisScanLineSlice( List<System.Drawing.Rectangle> rects)
    {
      // Every distinct top and bottom edge becomes a cut line.
      List<int> YAxis = this.GetRectangleYAxis(rects, true);

      /*
       *  this for loop takes care of sliced y-axises for the rectangles
       *  we don't want to go over sliced regions
       * */


      while ( YAxis.Count > 0 )
      {
        // For the cut line at YAxis[0], splits the first rectangle that strictly straddles it,
        // appends both halves and scans again. The line is dropped only when no rectangle
        // straddles it. Once all lines are done no piece crosses an original edge, so pieces that
        // share a top also share a bottom.
        int icount = rects.Count;
        bool have_split = false;

        for ( int k = 0; k < icount; k++)
        {
          System.Drawing.Rectangle r = rects[k];

          // X is 0 because IsPointInsideYAxis and SplitRectangleAtY use only Y.
          System.Drawing.Point p = new Point(0, YAxis[0]);

          if (this.IsPointInsideYAxis(p, r))
          {
            have_split = true;

            System.Drawing.Rectangle[] arrays = this.SplitRectangleAtY(p, r);

            // Changes the caller's list in place; the removed rectangle is replaced at the end by
            // its two halves.
            rects.RemoveAt(k);
            rects.AddRange(arrays);
            break;
          }
        }

        if (!have_split)
        {
          YAxis.RemoveAt(0);
        }
      }

      // The sorted tops of the sliced pieces give the bands from top to bottom.
      YAxis = GetRectangleYAxis(rects, false);
      /* sort the axixises */
      YAxis.Sort();

      List<System.Drawing.Rectangle> CompleteShapes = new List<Rectangle>();

      for(int i = 0; i < YAxis.Count; i++)
      {
        List<System.Drawing.Rectangle> axisaligned = new List<Rectangle>();

        foreach(System.Drawing.Rectangle r in rects)
        {
          if(r.Location.Y == YAxis[i])
          {
            axisaligned.Add(r);
          }
        }

        if (axisaligned.Count > 0)
        {
          // All pieces in one band have the same height, so FindUnions merges overlapping ones
          // exactly. Example: (0,0) 10x10 and (5,5) 10x10 are cut into bands at 0, 5 and 10. The
          // band at 5 becomes one piece, (0,5) 15x5, for three pieces in total.
          List<System.Drawing.Rectangle> UnionedRects = this.FindUnions(axisaligned);

          if (UnionedRects.Count > 1)
          {
            // Sorted left edges order the band's pieces from left to right; each piece is added
            // once for every matching X.
            List<int> XAxis = GetRectangleXAxis(UnionedRects, false);
            XAxis.Sort();

            List<System.Drawing.Rectangle> OrdereredRects = new List<Rectangle>();

            /* de-jumble */

            for (int j = 0; j < XAxis.Count; j++)
            {
              foreach (System.Drawing.Rectangle r in UnionedRects)
              {
                if (XAxis[j] == r.X)
                {
                  OrdereredRects.Add(r);
                }
              }
            }

            UnionedRects = OrdereredRects;
          }

          CompleteShapes.AddRange(UnionedRects);
        }
      }

      // Pieces come band by band from top to bottom, and from left to right within each band.
      return (CompleteShapes);
    }
  }
}
