/*
 * Turns the current triangulated plate mesh, the user edges, the triangle results and the beam
 * inputs into one solver input text. CreateInput writes the node records first: plate nodes, then
 * spring support nodes, beam slave nodes and beam reference nodes. It then writes the triangle,
 * spring and beam elements, followed by cross sections, materials, dead weights, the shared
 * boundary condition, the nodal loads and the time function. Boundary condition, load and dead
 * weight ids all come from one static counter, whose final value becomes nbc. The count header is
 * filled into a placeholder at the end, and the call also refills BeamMapper.BeamMap and
 * ConnectedNodeSpringIDs.
 */
using CentralDataManager;
using DataModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TriangleNet.Geometry;
using Util;

namespace FELibrary
{
  /// <summary>
  /// Holds no instance state; all work happens in the static CreateInput.
  /// </summary>
  public class FEInputCreator
  {
    /// <summary>
    /// Static, and reset at the start of each CreateInput call, so ids start at 1 every run; shared
    /// by the boundary condition, nodal loads and dead weights.
    /// </summary>
    private static int conditionIDCounter;

    #region PUBLIC METHODS

    public static string CreateInput()
    {
      // With no mesh there is nothing to write, so the result is an empty string.
      if (Triangulator.Instance.CurrentMesh == null) return "";

      DataManager dataManager = DataManager.Instance;
      var mesh = Triangulator.Instance.CurrentMesh;
      if (Triangulator.Instance.CurrentMesh == null) return ""; 
      // Cleared because it is refilled below with the beam element ids of this run only.
      BeamMapper.BeamMap.Clear();

      conditionIDCounter = 0;
      // Stays -1 until the first supported vertex; then a single condition id with prescribed
      // value 0.0 is created and reused for every fixed dof.
      int boundaryConditionId = -1;
      StringBuilder feFileInput = new StringBuilder(string.Format("%OUTPUTFILE%{0}Test einer Platte{0}LinearStatic nsteps 1 profileopt 1{0}domain 2dPlaneStress{0}OutputManager tstep_all dofman_all element_all{0}", Environment.NewLine));
      StringBuilder loadedNodesStrBuilder = new StringBuilder();

      // Marks where the count line goes; ndofman, nelem and nbc are only known after all records
      // are built, so it is replaced at the end.
      feFileInput.Append("%PLACEHOLDER%");
      // Maps a load component string to its condition id, so vertices with identical loads share
      // one NodalLoad record.
      Dictionary<string, int /* condId singleload */> loadIndexDictionary = new Dictionary<string, int>();

      List<Vertex> springVertices = new List<Vertex>();
      List<Vertex> beamVertices = new List<Vertex>();

      // Tracks the highest 1-based plate node id; the extra support, slave and reference nodes are
      // numbered after it. Example: vertex IDs 0 to 9 give 10, so the first extra node is 11.
      int lastNodeId = -1;      
      foreach (Vertex v in mesh.Vertices)
      {
        lastNodeId = Math.Max(v.ID + 1, lastNodeId);
        // Node ids are vertex ID + 1, coordinates are rounded to three decimals, and z is 0.
        string vertexString = "node " + (v.ID + 1) + " coords 3 " + Math.Round(v.X, 3) + " " + Math.Round(v.Y, 3) + " 0.0 ";
        // A spring-only vertex gets no condition on its plate node; it is held through a separate
        // support node and spring elements added later.
        if (v.HasSpring && !v.HasBeam)
        {
          if (boundaryConditionId == -1)
          {
            conditionIDCounter++;
            boundaryConditionId = conditionIDCounter;
          }
          springVertices.Add(v);
        }
        else if (v.HasSpring && v.HasBeam)
        {
          if (boundaryConditionId == -1)
          {
            conditionIDCounter++;
            boundaryConditionId = conditionIDCounter;
          }
          // Six dofs: dofs 1, 2 and 6 are fixed and dofs 3 to 5 are free.
          vertexString += "dofidmask 6 1 2 3 4 5 6 bc 6 " 
            + boundaryConditionId + " " + boundaryConditionId + " 0 0 0 " + boundaryConditionId + " ";
          beamVertices.Add(v);
          springVertices.Add(v);
        }
        else if (!v.HasSpring && v.HasBeam)
        {
          if (boundaryConditionId == -1)
          {
            conditionIDCounter++;
            boundaryConditionId = conditionIDCounter;
          }
          // Dofs 1, 2, 5 and 6 are fixed; dofs 3 and 4 are fixed only when LagerDx or LagerDz is
          // set, otherwise 0 means no condition.
          vertexString += "dofidmask 6 1 2 3 4 5 6 bc 6 " + boundaryConditionId + " " + boundaryConditionId + " "
            + (v.LagerDx ? boundaryConditionId : 0) + " " + (v.LagerDz ? boundaryConditionId : 0) + " "
            + boundaryConditionId + " " + boundaryConditionId + " ";
          beamVertices.Add(v);
        }
        else if (v.HasBearing)
        {
          if (boundaryConditionId == -1)
          {
            conditionIDCounter++;
            boundaryConditionId = conditionIDCounter;
          }
          // Two dofs; x and z are fixed only by their flags, so a bearing with both flags false
          // writes "bc 2 0 0".
          vertexString += "bc 2 " + (v.LagerDx ? boundaryConditionId : 0) + " " + (v.LagerDz ? boundaryConditionId : 0) + " ";
        }

        feFileInput.Append(vertexString);
        if (v.HasLoad)
        {
          string loadDefStrg;
          // A beam node has six dofs, so the load goes into components 3 and 4; a plain node has
          // two. Example: LastDx 5000 and LastDz 0 give "Components 2 5 0".
          if (v.HasBeam)
          {
            loadDefStrg = "Components 6 0 0 " + ConvertLoadUnit(v.LastDx) + " " + ConvertLoadUnit(v.LastDz) + " 0 0";
          }
          else
          {
            loadDefStrg = "Components 2 " + ConvertLoadUnit(v.LastDx) + " " + ConvertLoadUnit(v.LastDz);
          }

          int loadIndex;
          if (loadIndexDictionary.ContainsKey(loadDefStrg))
          {

            loadIndex = loadIndexDictionary[loadDefStrg];
          }
          else
          {
            conditionIDCounter++;
            loadIndex = conditionIDCounter;
            loadIndexDictionary.Add(loadDefStrg, loadIndex);
            // Buffered separately and appended after the boundary condition record.
            loadedNodesStrBuilder.AppendLine("NodalLoad " + conditionIDCounter + " loadTimeFunction 1 " + loadDefStrg);
          }
          feFileInput.Append("load 1 " + loadIndex + " ");
        }
        feFileInput.AppendLine();
      }

      Dictionary<int, Vertex> springVertexBySupportNodeId = new Dictionary<int, Vertex>();
      if (springVertices.Count > 0 && boundaryConditionId == -1)
      {
        conditionIDCounter++;
        boundaryConditionId = conditionIDCounter;
      }
      // Each spring vertex gets a support node at the same rounded position with both dofs fixed;
      // the spring elements later join it to the plate node.
      for (int i = 0; i < springVertices.Count; i++)
      {
        Vertex springVertex = springVertices[i];
        int nodeID = lastNodeId + 1;
        lastNodeId++;
        string vertexString = "node " + nodeID + " coords 3 " + Math.Round(springVertex.X, 3) + " " + Math.Round(springVertex.Y, 3)
          + " 0.0 bc 2 " + boundaryConditionId + " " + boundaryConditionId + "";
        feFileInput.Append(vertexString);
        feFileInput.AppendLine();
        springVertexBySupportNodeId.Add(nodeID, springVertex);
      }

      Dictionary<int /* plate node id */, int /* beam node id */> beamNodeIdByPlateNodeId = new Dictionary<int, int>();
      // Each beam vertex gets a six-dof slave node whose mastermask refers to plate node ID + 1
      // for dofs 3 to 5. Dofs 1, 2 and 6 are fixed, and dof 4 is fixed only on the first inner
      // node of a beam.
      for (int i = 0; i < beamVertices.Count; i++)
      {
        Vertex beamVertex = beamVertices[i];
        int nodeID = lastNodeId + 1;
        lastNodeId++;
        string dof4Condition = "0";
        if (beamVertex.IsFirstInnerNodeOfBeam)
        {
          dof4Condition = "" + boundaryConditionId;
        }
        string vertexString = "node " + nodeID + " coords 3 " + Math.Round(beamVertex.X, 3) + " " + Math.Round(beamVertex.Y, 3)
          + " 0.0 ndofs 6 dofidmask 6 1 2 3 4 5 6 mastermask 6 0 0 "
          + (beamVertex.ID + 1) + " " + (beamVertex.ID + 1) + " " + (beamVertex.ID + 1)
          + " 0 doftype 6 0 0 1 0 0 0 bc 6 " + boundaryConditionId + " " + boundaryConditionId
          + " 0 " + dof4Condition + " 0 " + boundaryConditionId + " ";
        feFileInput.Append(vertexString);
        feFileInput.AppendLine();
        // Keyed by the 1-based plate node id; the Beam3d records look up their end nodes here.
        beamNodeIdByPlateNodeId.Add(beamVertex.ID + 1, nodeID);
      }

      var beamNodeRefs = new Dictionary<EdgeModel, int>();
      // One reference node per user edge that carries a BeamModel, placed at GetRefNode without
      // rounding; every element of that beam names it as refnode.
      foreach (var model in dataManager.Input.UserEdges)
      {
        if (model.HasBeamOrSpring && model.BeamOrSpring is BeamModel)
        {
          int refNodeId = lastNodeId + 1;
          lastNodeId += 1;
          feFileInput.Append(string.Format("node {0} coords 3 {1} {2} 0", refNodeId, model.GetRefNode().X, model.GetRefNode().Y));
          feFileInput.AppendLine();
          beamNodeRefs.Add(model, refNodeId);
        }
      }

      var materialIdCounter = 1;
      var betonMatDict = new Dictionary<string, int>();
      var crossSectionIdCounter = 1;

      // Plate cross sections are shared per thickness, and plate materials are shared per
      // identical material string.
      var crossSectionIdByThickness = new Dictionary<double, int>();
      var crossSectionLineById = new Dictionary<int, string>();

      var deadWeightIdByMaterialId = new Dictionary<int, int>();
      var deadWeightLines = new List<string>();

      int lastElementId = -1;
      foreach (TriangleElement tri in dataManager.Output.TriangleResult.CurrentTriangles.Values)
      {
        var betonDat = tri.Betondaten;
        // Becomes the material density d, so the DeadWeight body load with components 0 1 acts as
        // this load. Example: LastDx 25000 and thickness 0.2 give 25 / 0.2 = 125.
        double load = ConvertLoadUnit(tri.LastDx) / betonDat.ThicknessInM;

        int csID;
        if (crossSectionIdByThickness.ContainsKey(betonDat.ThicknessInM))
        {
          csID = crossSectionIdByThickness[betonDat.ThicknessInM];
        }
        else
        {
          csID = crossSectionIdCounter++;
          crossSectionIdByThickness.Add(betonDat.ThicknessInM, csID);
          crossSectionLineById.Add(csID, "SimpleCS " + csID + " thick " + betonDat.ThicknessInM);
        }


        int betonMatId, betonBodyLoadId;
        double ecm = Betonfestigkeiten.GetConcreteclassByName(betonDat.ConcreteClass).Ecm;
        string matString = "d " + load + " E " + ecm + " n 0.2 talpha 1.0";
        // Each new material string gets one material id and one DeadWeight condition; a reused
        // material reuses its dead weight id.
        if (betonMatDict.ContainsKey(matString))
        {
          betonMatId = betonMatDict[matString];
          betonBodyLoadId = deadWeightIdByMaterialId[betonMatId];
        }
        else
        {
          betonMatId = materialIdCounter++;
          betonMatDict.Add(matString, betonMatId);

          //Isotropes Material
          betonBodyLoadId = ++conditionIDCounter;
          deadWeightIdByMaterialId.Add(betonMatId, betonBodyLoadId);
          deadWeightLines.Add("DeadWeight " + betonBodyLoadId + " loadTimeFunction 1 Components 2 0 1");
        }

        // Element id is triangle ID + 1, and corner indices P0 to P2 plus 1 match the plate node
        // numbering.
        feFileInput.AppendLine("trPlaneStress2d"
          + " " + (tri.ID + 1) + " nodes 3 " + (tri.BaseTriangle.P0 + 1) + " " + (tri.BaseTriangle.P1 + 1) +
          " " + (tri.BaseTriangle.P2 + 1) + " crossSect " + csID
          + " mat " + betonMatId + " NIP 1 bodyLoads 1 " + betonBodyLoadId);
        // Spring and beam elements are numbered after the highest triangle id.
        lastElementId = Math.Max(lastElementId, (tri.ID + 1));
      }

      int numberOfSpringElements = 0;
      // Refilled with support node id to plate node id for each spring vertex.
      dataManager.Output.ConnectedNodeSpringIDs.Clear();
      foreach (KeyValuePair<int, Vertex> pair in springVertexBySupportNodeId)
      {
        int springNodeId = pair.Key;
        Vertex v = pair.Value;
        dataManager.Output.ConnectedNodeSpringIDs.Add(springNodeId, v.ID + 1);
        // A zero stiffness writes no element for that direction, and only written elements are
        // counted, so nelem matches. Orientation 0 1 is used for Fz and 1 0 for Fx.
        if (v.StiffnessFz != 0)
        {
          lastElementId++;
          numberOfSpringElements++;
          feFileInput.AppendLine("Spring " + lastElementId + " nodes 2 " + springNodeId + " "
              + (v.ID + 1) + " mode 1 orientation 2 0 1 k " + v.StiffnessFz);
        }
        if (v.StiffnessFx != 0)
        {
          lastElementId++;
          numberOfSpringElements++;
          feFileInput.AppendLine("Spring " + lastElementId + " nodes 2 " + springNodeId + " "
              + (v.ID + 1) + " mode 1 orientation 2 1 0 k " + v.StiffnessFx);
        }
      }

      var allBeams = BeamBuilder.GetBeams();
      var beamCrossSectionIds = new Dictionary<BeamInput, int>();
      var beamMaterialIds = new Dictionary<BeamInput, int>();

      int numberOfBeamElements = 0;
      foreach (BeamInput beamInput in allBeams)
      {
        // Each beam gets its own cross section and material id, continuing after the plate ids.
        int beamCsId = crossSectionIdCounter++;
        int beamMatId = materialIdCounter++;

        EdgeModel edge = beamInput.Edge;
        var beamToElementmap = new BeamToElementMap();
        beamToElementmap.Beam = beamInput.Beam;
        beamToElementmap.Edge = beamInput.Edge;

        // A beam with n inner vertices has n + 1 elements. Example: two inner vertices give
        // start-i0, i0-i1 and i1-end.
        numberOfBeamElements += edge.SegmentInnerVertices.Count + 1;
        for (int i = 0; i < edge.SegmentInnerVertices.Count; i++)
        {
          lastElementId += 1;
          if (i == 0)
          { // first segment
            // The start vertex must have a slave node, so it must have been flagged HasBeam;
            // otherwise the dictionary lookup throws.
            feFileInput.AppendLine("Beam3d " + lastElementId + " nodes 2 " + beamNodeIdByPlateNodeId[edge.StartNode.TriVertex.ID + 1]
            + " " + beamNodeIdByPlateNodeId[edge.SegmentInnerVertices[i].ID + 1] + " refnode " + beamNodeRefs[edge] + " mat " + beamMatId + " crossSect " + beamCsId);
          }
          else
          {
            Vertex startPoint = beamInput.Edge.SegmentInnerVertices[i - 1];
            Vertex endPoint = beamInput.Edge.SegmentInnerVertices[i];
            feFileInput.AppendLine("Beam3d " + lastElementId + " nodes 2 " + beamNodeIdByPlateNodeId[startPoint.ID + 1]
           + " " + beamNodeIdByPlateNodeId[endPoint.ID + 1] + " refnode "
            + beamNodeRefs[edge] + " mat " + beamMatId + " crossSect " + beamCsId);
          }
          // Element ids are stored in segment order, and the closing element id is added last.
          beamToElementmap.BeamElementIds.Add(lastElementId);
        }

        beamCrossSectionIds.Add(beamInput, beamCsId);
        beamMaterialIds.Add(beamInput, beamMatId);
        lastElementId++;

        // The closing element joins the last inner vertex, or the start vertex of an edge without
        // inner vertices, to the end vertex.
        feFileInput.AppendLine("Beam3d " + lastElementId + " nodes 2 " + beamNodeIdByPlateNodeId[(edge.SegmentInnerVertices.Count > 0 ? edge.SegmentInnerVertices.Last().ID : edge.StartNode.TriVertex.ID) + 1]
            + " " + beamNodeIdByPlateNodeId[edge.EndNode.TriVertex.ID + 1] + " refnode " + beamNodeRefs[edge] 
            + " mat " + beamMatId + " crossSect " + beamCsId);
        beamToElementmap.BeamElementIds.Add(lastElementId);
        BeamMapper.BeamMap.Add(beamToElementmap);
      }

      // Each beam's cross section text has its %id% token replaced by the id chosen above.
      foreach (var pair in beamCrossSectionIds)
      {
        var input = pair.Key.CrossSectString;
        input = input.Replace("%id%", "" + pair.Value);
        feFileInput.AppendLine(input);
      }

      foreach (KeyValuePair<int, string> pair in crossSectionLineById)
      {
        feFileInput.AppendLine(pair.Value);
      }

      //beton
      foreach (KeyValuePair<string, int> pair in betonMatDict)
      {        
        // Keys starting with "winkler" are written verbatim; the others are wrapped as IsoLE
        // records with their material id.
        if (pair.Key.StartsWith("winkler"))
        {
          feFileInput.AppendLine(pair.Key);
        }
        else
        {
          feFileInput.AppendLine("IsoLE " + pair.Value + " " + pair.Key);
        }
      }
      

      //beams
      foreach (var pair in beamMaterialIds)
      {
        string input = pair.Key.MaterialString;
        input = input.Replace("%id%", "" + pair.Value);
        feFileInput.AppendLine(input);
      }

      foreach (string line in deadWeightLines)
      {
        feFileInput.AppendLine(line);
      }

      // Written only when some vertex needed a fixed dof.
      if (boundaryConditionId != -1)
      {
        feFileInput.AppendLine("BoundaryCondition " + boundaryConditionId + " loadTimeFunction 1 prescribedvalue 0.0");
      }

      feFileInput.Append(loadedNodesStrBuilder.ToString());
      // Time function 1 is named by every condition record, so it is written whenever any
      // condition id was issued.
      if (conditionIDCounter > 0)
      {
        feFileInput.AppendLine("ConstantFunction 1 f(t) 1.0");
      }

      // Counts plate elements from the mesh triangles, then adds the spring and beam element
      // counts gathered above.
      int nelem = mesh.Triangles.Count;
      nelem += numberOfSpringElements;
      nelem += numberOfBeamElements;

      // Each vertex yields one node, each spring vertex one extra support node, each beam-carrying
      // vertex one slave node, and each user edge with a beam one reference node.
      int ndofman = mesh.Vertices.Count + springVertices.Count + beamVertices.Count + allBeams.Count;
      // Plate cross sections per distinct thickness plus one per beam; materials are counted the
      // same way.
      int ncrosssect = crossSectionLineById.Count + beamCrossSectionIds.Count;
      int nmat = betonMatDict.Count + beamMaterialIds.Count;


      string startLine = "ndofman " + ndofman + " nelem " + nelem + " ncrosssect "
        + ncrosssect + " nmat " + nmat + " nbc " + conditionIDCounter + " nic 0 nltf 1\r\n";
      feFileInput.Replace("%PLACEHOLDER%", startLine);

      // Turns every comma into a period, so culture-specific decimal commas become periods. This
      // also changes commas inside the injected beam strings.
      return feFileInput.ToString().Replace(',', '.');
    }

    #endregion PUBLIC METHODS

    #region PRIVATE METHODS

    /// <summary>
    /// Divides by 1000, for example 5000 becomes 5. It is used for nodal loads and for the triangle
    /// load that sets the density.
    /// </summary>
    private static double ConvertLoadUnit(double input)
    {
      return input / 1000.0;
    }

    #endregion PRIVATE METHODS
  }
}
