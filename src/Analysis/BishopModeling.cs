/*
 * Holds the inputs and working results for a slope stability run on a wall section.
 * cSlopeStructure extends cWallStructure with search options, layer, slice and failure-point
 * lists, and helper lines. cDSNLayerData describes one soil layer by its elevation band, face
 * geometry, soil and water elevation. Both cSlopeStructure constructors replace
 * GlobalVar.LayerData with an empty list, so building one clears layer data held there.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Analysis
{
	public class cSlopeStructure : cWallStructure
	{
		public cSoils BlockFace;
		// Option
		private double depthOfSearch;
		public double DepthOfSearch
		{
			get { return depthOfSearch; }
			set { depthOfSearch = value; }
		}
		public bool AASHTOMethod;
		public double PercentRotation;
		public List<cDSNLayerData> Layers = null;

		// Calculations
		public List<cSlices> SliceData = null;
		/// <summary>
		/// Layers, SliceData and Slices are not set by any constructor and stay null after
		/// construction.
		/// </summary>
		public List<List<cSlices>> Slices = null;

		// HelperCons
		public List<TFailurePointData> ArcData = null;
		public List<TFailurePointData> BaseData = null;
		public PointF[] TLines = null;
		public bool noRein = false;
		public bool noFace = false;
		public cSlopeStructure()
		{
		}

		/// <summary>
		/// Creates new empty geometry, soil, block and reinforcing objects.
		/// </summary>
		public cSlopeStructure(cSection vsection) : base(vsection)
		{
			// Project Data
			SectionIdx = 0;
			Geometry = new cGeometry();
			GeoPts = new sGeometryPoints();
			InternalSoil = new cSoils();
			WallBlocks = new List<cRow>();
			Reinforcing = new List<cReinforcing>();
			ZeroSoil = new cSoils(MyUtilities.Util.Radians(0), 0, MyUtilities.Util.pcf_kNm3(0f), "ZeroSoil", 0.4);
			GlobalVar.LayerData = new List<cDSNLayerData>();
			ArcData = new List<TFailurePointData>();
			BaseData = new List<TFailurePointData>();
		}
		/// <summary>
		/// Takes geometry, soil, blocks, reinforcing, OFoS and Seismic from vdata by assignment
		/// instead of building new ones.
		/// </summary>
		public cSlopeStructure(cSection vsection, cWallStructure vdata) : base(vsection, vdata)
		{
			SectionIdx = 0;
			Geometry = vdata.Geometry;
			GeoPts = vdata.GeoPts;
			InternalSoil = vdata.InternalSoil;
			WallBlocks = vdata.WallBlocks;
			Reinforcing = vdata.Reinforcing;
			OFoS = vdata.OFoS;
			Seismic = vdata.Seismic;
			// ZeroSoil is rebuilt here rather than taken from vdata, so it always has zero angle
			// and unit weight.
			ZeroSoil = new cSoils(MyUtilities.Util.Radians(0), 0, MyUtilities.Util.pcf_kNm3(0f), "ZeroSoil", 0.4);
			GlobalVar.LayerData = new List<cDSNLayerData>();
			ArcData = new List<TFailurePointData>();
			BaseData = new List<TFailurePointData>();
		}
	}

	public class cDSNLayerData
	{
		private int layerID;
		public int LayerID
		{
			get { return layerID; }
			set { layerID = value; }
		}
		private string name;
		public string Name_
		{
			get { return name; }
			set { name = value; }
		}
		private double bottomPt;
		public double BottomPt
		{
			get { return bottomPt; }
			set { bottomPt = value; }
		}
		private double topPt;
		public double TopPt
		{
			get { return topPt; }
			set { topPt = value; }
		}
		private List<cFacePts> facePt;
		public List<cFacePts> FacePt
		{
			get { return facePt; }
			set { facePt = value; }
		}
		private List<cLine> faceLine;
		public List<cLine> FaceLine
		{
			get { return faceLine; }
			set { faceLine = value; }
		}
		private cSoils soils;
		public cSoils Soils
		{
			get { return soils; }
			set { soils = value; }
		}
		private double maxX;
		public double MaxX
		{
			get { return maxX; }
			set { maxX = value; }
		}
		private double minX;
		public double MinX
		{
			get { return minX; }
			set { minX = value; }
		}
		private double elevWater;
		public double ElevWater
		{
			get { return elevWater; }
			set { elevWater = value; }
		}

		/// <summary>
		/// Leaves TopPt, BottomPt and ElevWater at 0 and FacePt and FaceLine null.
		/// </summary>
		public cDSNLayerData(int vid, string vname, cSoils vsoil)
		{
			LayerID = vid;
			Name_ = vname;
			// Builds a new cSoils from vsoil rather than storing the caller's object.
			Soils = new cSoils(vsoil);
		}
		public cDSNLayerData(int vid, string vname, double vtop, double vbottom, cSoils vsoil, double water)
		{
			LayerID = vid;
			Name_ = vname;
			TopPt = vtop;
			BottomPt = vbottom;
			Soils = new cSoils(vsoil);
			ElevWater = water;
		}
	}
}
