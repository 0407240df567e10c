/*
 * Holds a supplier's identity and design flags and writes them to, or reads them back from, a
 * cSaveItems collection under fixed string keys. The loading constructor hands straight to
 * LoadObjectData, so a Vendor built from a file and one loaded later are filled the same way.
 */
using Serialize;

namespace Analysis
{
    /// <summary>
    /// Class containg vendor specific information
    /// </summary>
    public class Vendor
    {
        #region Properties
        /// <summary>
        /// Name of the company
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// Supplier of the software
        /// </summary>
        public string SoftwareSupplier { get; set; }

        public bool MultiDepth { get; set; }

        /// <summary>
        /// vendor type identifer defined by a letter
        /// </summary>
        public char VendorType { get; set; }

        public bool DesignedByUnitMass { get; set; }

        public bool HollowBlock { get; set; }

        public bool IsSRW { get; set; }
        #endregion


        /// <summary>
        /// Constructor
        /// </summary>
        public Vendor()
        { }

        /// <summary>
        /// Only the name and type letter are set here, so SoftwareSupplier stays null and every
        /// flag stays false.
        /// </summary>
        public Vendor(string vCompanyName, char _vtype)
        {
            CompanyName = vCompanyName;
            VendorType = _vtype;
        }

        /// <summary>
        /// Copies the source vendor 
        /// </summary>
        /// <param name="source"></param>
        public void Copy(Vendor source)
        {
            // Every property is taken from source; a null source throws when its properties are read.
            CompanyName = source.CompanyName;
            VendorType = source.VendorType;
            SoftwareSupplier = source.SoftwareSupplier;
            MultiDepth = source.MultiDepth;
            DesignedByUnitMass = source.DesignedByUnitMass;
            HollowBlock = source.HollowBlock;
            IsSRW = source.IsSRW;
        }

        #region Saving and Loading
        /// <summary>
        /// Constructor for loading from file
        /// </summary>
        public Vendor(cSaveItems items)
        {
            LoadObjectData(items);
        }

        public void LoadObjectData(cSaveItems items)
        {
            // A null collection leaves every property as it was, which in the loading constructor
            // means the defaults.
            if (items != null)
            {
                // The second argument is the value passed for a key, here an empty string, a space
                // or false.
                CompanyName = items.GetValue("CompanyName", "");
                VendorType = items.GetValue("VendorType", ' ');
                SoftwareSupplier = items.GetValue("SoftwareSupplier", "");
                MultiDepth = items.GetValue("MultiDepth", false);
                DesignedByUnitMass = items.GetValue("DesignedByUnitMass", false);
                HollowBlock = items.GetValue("HollowBlock", false);
                IsSRW = items.GetValue("IsSRW", false);
            }
        }

        public void SaveObjectData(cSaveItems items)
        {
            if (items != null)
            {
                // Each key must match the one read in LoadObjectData, or the value written here is
                // not the one read back on load.
                items.AddValue("CompanyName", CompanyName);
                items.AddValue("VendorType", VendorType);
                items.AddValue("SoftwareSupplier", SoftwareSupplier);
                items.AddValue("MultiDepth", MultiDepth);
                items.AddValue("DesignedByUnitMass", DesignedByUnitMass);
                items.AddValue("HollowBlock", HollowBlock);
                items.AddValue("IsSRW", IsSRW);
            }
        }
        #endregion
    }
}
