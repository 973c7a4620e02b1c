/*
 * Draws a two-vertex line between two SystemObjects on each camera update, through a LineMesh that
 * is created on the first draw. PostCameraUpdate uses the pointA/pointB pair when drawLine is set,
 * and otherwise the systemObjectA/systemObjectB pair when doRender is true. DrawLine parents the
 * mesh to whichever endpoint is nearer the main camera and gives both vertices relative to that
 * object, optionally pulling each end inward by its object's radius. Dispose releases the mesh and
 * clears all four endpoint references.
 */
using Explorer.Camera;
using UnityEngine;

namespace Explorer.Objects
{
  public class LineBetweenObjects : Object
  {
    private WeakSystemObject _systemObjectA;
    private WeakSystemObject _systemObjectB;
    public SystemObject pointA;
    public SystemObject pointB;
    public bool drawLine;

    private LineMesh lineMesh;
    private Vector3[] vertices;
    private Color[] colors;
    private bool _minusRadiusA;
    private bool _minusRadiusB;
    private float startOffset;
    private float endOffset;
    public Color color = Color.white;
    private Vector3 direction = Vector3.zero;
    private string shader = "Explorer/Line";

    public LineBetweenObjects()
    {
      vertices = new Vector3[2];
      colors = new Color[2];
    }

    public SystemObject systemObjectA
    {
      get
      {
        return _systemObjectA;
      }
      set
      {
        _systemObjectA = value;
      }
    }
    public SystemObject systemObjectB
    {
      get
      {
        return _systemObjectB;
      }
      set
      {
        _systemObjectB = value;
      }
    }

    public bool minusRadiusA
    {
      get
      {
        return _minusRadiusA;
      }
      set
      {
        _minusRadiusA = value;
      }
    }

    public bool minusRadiusB
    {
      get
      {
        return _minusRadiusB;
      }
      set
      {
        _minusRadiusB = value;
      }
    }

    /// <summary>
    /// Before the first draw, only the name is stored; it is applied when the mesh is created in
    /// DrawLine.
    /// </summary>
    public void SetShader(string name)
    {
      shader = name;

      if (lineMesh != null)
      {
        lineMesh.SetShader(name);
      }
    }

    public override void PostCameraUpdate(Explorer.Camera.Camera explorerCamera)
    {
      if(drawLine && pointA != null && pointB != null)
      {
        DrawLine(pointA, pointB, explorerCamera);
      }
      else if (systemObjectA != null && systemObjectB != null && doRender)
      {
        DrawLine(systemObjectA, systemObjectB, explorerCamera);
      }
    }
    private void DrawLine(SystemObject objectA, SystemObject objectB, Explorer.Camera.Camera explorerCamera)
    {
      // Unit vector from A toward B, used in both branches to pull the ends inward along the line.
      direction = (objectB.worldPosition - objectA.worldPosition).normalized;
      startOffset = 0;
      endOffset = 0;
      if (minusRadiusA)
      {
        startOffset = objectA.objectRadius;
      }
      if (minusRadiusB)
      {
        endOffset = objectB.objectRadius;
      }
      if (lineMesh == null)
      {
        lineMesh = new LineMesh(objectA, objectA.id + " - " + objectB.id + " measurement line");
        lineMesh.enabled = true;
        lineMesh.useNearCamera = true;
        lineMesh.SetShader(shader);
      }
      // Example: A at the origin, B at (10,0,0), minusRadiusA with radius 1 and A nearer the
      // camera gives vertices (1,0,0) and (10,0,0) relative to A.
      if (objectA.distanceToMainCamera < objectB.distanceToMainCamera)
      {
        lineMesh.SetParent(objectA);
        vertices[0] = Vector3.zero + startOffset * direction;
        vertices[1] = (objectB.worldPosition - objectA.worldPosition) - endOffset * direction;
      }
      else
      {
        lineMesh.SetParent(objectB);
        // Relative to B, subtracting along A-to-B moves this end toward A.
        vertices[0] = Vector3.zero - endOffset * direction;
        vertices[1] = (objectA.worldPosition - objectB.worldPosition) + startOffset * direction;
      }
      colors[0] = color;
      colors[1] = color;
      // The same two arrays are refilled and passed on every frame.
      lineMesh.SetVertices(ref vertices, ref colors);
      lineMesh.PostCameraUpdate(explorerCamera);
    }

    protected override void Dispose(bool disposing)
    {
      if (!disposed && disposing)
      {
        systemObjectA = null;
        systemObjectB = null;
        pointA = null;
        pointB = null;
        // The mesh is disposed and dropped, so a later DrawLine would build a new one.
        if (lineMesh != null)
        {
          lineMesh.Dispose();
        }
        lineMesh = null;
      }

      base.Dispose(disposing);
    }
  }
}
