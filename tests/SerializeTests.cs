/*
 * Round-trips a project through cSaveItems text files and P1_Serializer binary files, then loads
 * the vendor block and grid data files and writes them back through DataObjectToSerialize. A final
 * test converts a small bitmap to bytes and back with ImageConverter. Util.EngUnits is set before
 * the vendor data is loaded, so the stored metric values are compared with their imperial display
 * values.
 */
using System.Drawing;
using System.IO;
using Analysis;
using MyUtilities;
using Serialize;
using Xunit;

namespace WallDesign.Tests
{
    public class SerializeTests
    {
        /// <summary>
        /// Expects exactly one section in b and compares the second block, so the example needs at
        /// least two blocks.
        /// </summary>
        private static void AssertSameProject(ProjectObjectToSerialize a, ProjectObjectToSerialize b)
        {
            Assert.Single(b.Sections);
            cSection sa = a.Sections[0], sb = b.Sections[0];
            Assert.Equal(sa.SectionName, sb.SectionName);
            Assert.Equal(sa.DesignMethod, sb.DesignMethod);
            Assert.Equal(sa.TheWall.Geometry.Ht, sb.TheWall.Geometry.Ht);
            Assert.Equal(sa.TheWall.Geometry.Alpha, sb.TheWall.Geometry.Alpha, 6);
            Assert.Equal(sa.TheWall.ExternalSoil.Phi, sb.TheWall.ExternalSoil.Phi, 6);
            Assert.Equal(sa.TheWall.IFoS.Sliding, sb.TheWall.IFoS.Sliding);
            Assert.Equal(a._block.Count, b._block.Count);
            Assert.Equal(a._block[1].Height_M, b._block[1].Height_M, 6);
            Assert.Equal(a._block[1].Blktype, b._block[1].Blktype);
        }

        [Fact]
        public void ProjectSurvivesTextAndBinaryFiles()
        {
            ProjectObjectToSerialize loaded = Program.Load(Paths.Example("seismic.wall"), Paths.Data);

            cSaveItems items = new cSaveItems();
            // SaveObjectData writes its blocks from GlobalVar.BlocksAvailable rather than
            // loaded._block, so the block checks rely on the two matching after Load.
            loaded.SaveObjectData(items);
            string text = Paths.Temp("roundtrip.txt");
            items.SaveTextFile(text);
            AssertSameProject(loaded, Program.Load(text, Paths.Data));

            string binary = Paths.Temp("roundtrip.bin");
            new P1_Serializer().SerializeObject(binary, loaded);
            ProjectObjectToSerialize back = new ProjectObjectToSerialize();
            // DeSerializeObject fills the instance it is given and must return true. The Bousinesq
            // and seismic flags must come back set.
            Assert.True(new P1_Serializer().DeSerializeObject(binary, back));
            AssertSameProject(loaded, back);
            Assert.True(back.Sections[0].Bousinesq);
            Assert.True(back.Sections[0].TheWall.Seismic.SeismicOn);
        }

        [Fact]
        public void VendorDataLoadsBlocksConnectionsShearAndGrids()
        {
            Util.EngUnits = true;
            cSaveItems items = new cSaveItems();
            Assert.True(items.LoadTextFile(Path.Combine(Paths.Data, "blocks.dat")));
            DataObjectToSerialize blocks = new DataObjectToSerialize();
            blocks.LoadObjectData(items);
            Assert.Equal('B', blocks._vendor.VendorType);
            Assert.Equal(2, blocks._block.Count);
            Assert.Equal(8.0, blocks._block[0].Height_M * 12, 3);       // 0.2032 m unit shown in inches
            Assert.Equal(3, blocks._connrec.Count);
            cConnectionRec conn = blocks._connrec[2];
            Assert.Equal("SG 55", conn.GridRec.Name);
            Assert.Equal("Sample Grid Co", conn.GridRec.vVendor.CompanyName);
            Assert.Equal("Standard Unit", conn.BlkRec.LongName);
            // 17.5 × 68.51766 ≈ 1199.06 lb/ft for the stored kN/m value.
            Assert.Equal(17.5 * 68.51766, conn.PeakIntercept1_M, 3);    // kN/m kept, lb/ft shown
            Assert.Equal(30, blocks._shearrec[0].Slope);

            // the records write the keys they read
            cSaveItems again = new cSaveItems();
            // The same 'B' vendor goes through the block, connection and shear branch both ways.
            // The grids file below takes the grid branch.
            blocks.SaveObjectData(again);
            DataObjectToSerialize reread = new DataObjectToSerialize();
            reread.LoadObjectData(again);
            Assert.Equal(conn.PeakSlope1, reread._connrec[2].PeakSlope1);
            Assert.Equal(conn.PeakIntercept1_M, reread._connrec[2].PeakIntercept1_M, 6);
            Assert.Equal("SG 55", reread._connrec[2].GridRec.Name);
            Assert.Equal(blocks._shearrec[1].Intercept_M, reread._shearrec[1].Intercept_M, 6);

            items = new cSaveItems();
            Assert.True(items.LoadTextFile(Path.Combine(Paths.Data, "grids.dat")));
            DataObjectToSerialize grids = new DataObjectToSerialize();
            grids.LoadObjectData(items);
            Assert.Equal(3, grids._grid.Count);
            Assert.Equal(4, grids._grid[0].Ci_idx.Length);
            Assert.True(grids._grid[2].Tult_M > grids._grid[1].Tult_M);
            // a grid keeps its seismic allowable tension through a save
            grids._grid[1].STAllow = 1234;
            again = new cSaveItems();
            grids.SaveObjectData(again);
            reread = new DataObjectToSerialize();
            reread.LoadObjectData(again);
            Assert.Equal(1234, reread._grid[1].STAllow, 6);
        }

        [Fact]
        public void ImageSurvivesBytes()
        {
            // Sets the last pixel of a 3 × 2 bitmap. Colors are compared through ToArgb because
            // Color equality also compares how a color was made, not just its channels.
            Bitmap bmp = new Bitmap(3, 2);
            bmp.SetPixel(2, 1, Color.FromArgb(255, 10, 20, 30));
            ImageConverter conv = new ImageConverter();
            byte[] bytes = conv.imageToByteArray(bmp);
            Bitmap back = (Bitmap)conv.byteArrayToImage(bytes);
            Assert.Equal(3, back.Width);
            Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), back.GetPixel(2, 1).ToArgb());
            // A null image gives null bytes rather than an exception.
            Assert.Null(conv.imageToByteArray(null));
        }
    }
}
