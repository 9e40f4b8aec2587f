/*
 * Finds the closed surface that a point lies in, picking the innermost one when surfaces are
 * nested.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace DataModel
{
    public class SurfaceHelper
    {
        /// <summary>
        /// Returns the first polygon that lies inside every other polygon in the list, or null if
        /// none does; nested A ⊃ B ⊃ C yields C. Throws on an empty list.
        /// </summary>
        public SurfaceModel GetInnermostPolygon(List<SurfaceModel> polygons)
        {
            if (polygons.Count == 0)
            {
                throw new Exception("GetInnermostPolygon mit leerer Liste aufgerufen");
            }
            if (polygons.Count == 1)
            {
                return polygons[0];
            }

            SurfaceModel found = null;

            foreach (SurfaceModel candidate in polygons)
            {
                bool isInner = true;
                foreach (SurfaceModel otherPolygon in polygons)
                {
                    if (candidate == otherPolygon) continue;
                    if (!candidate.IsPolygonContainedIn(otherPolygon)) isInner = false;
                }
                if (isInner)
                {
                    found = candidate;
                    break;
                }
            }
            return found;
        }

        public SurfaceModel GetPolygonForPoint(Point pointToCheck)
        {
            // Only closed surfaces can match, because ContainsPoint returns false for any other; a
            // point on an edge counts as inside.
            List<SurfaceModel> surfaces = new List<SurfaceModel>(SurfaceModel.activeSurfaces.Values);
            List<SurfaceModel> foundSurfaces = new List<SurfaceModel>();


            foreach (SurfaceModel p in surfaces)
            {
                if (p.ContainsPoint(pointToCheck))
                {
                    // loch im polygon, suche innere polygone auch
                    foundSurfaces.Add(p);
                }
            }

            if (foundSurfaces.Count == 0)
            {
                return null;
            }

            return GetInnermostPolygon(foundSurfaces);
        }

    }
}
