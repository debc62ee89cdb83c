/*
 * Holds a vendor's identity: company name, software supplier and a one-character type. Copy
 * duplicates all three values from another Vendor, and cSaveItems load and save use the same three
 * keys.
 */
namespace CydaZo
{
    public class Vendor 
    {
        public string   CompanyName     { get; set; }   // Bricks
        public string   SoftwareSupplier { get; set; }   // Bricks
        public char     VendorType { get; set; }   // selected vendor type

        public Vendor() { }

        public Vendor(string   vCompanyName, char _vtype)
        {
            CompanyName  = vCompanyName;
            VendorType   = _vtype;
        }

        /// <summary>
        /// The source must be non-null. All three properties are overwritten.
        /// </summary>
        public void Copy(Vendor source)
        {
            // Docster:    assign "Default" copy 
            CompanyName   = source.CompanyName;
            VendorType    = source.VendorType;
            SoftwareSupplier = source.SoftwareSupplier;
        }

        /// <summary>
        /// With a null items, the fields keep their defaults: null strings and a '\0' type.
        /// </summary>
        public Vendor(cSaveItems items)
        {
            LoadObjectData(items);
        }

        /// <summary>
        /// Absent keys load as empty strings and a space for VendorType, unlike the '\0' a new
        /// Vendor starts with.
        /// </summary>
        public void LoadObjectData(cSaveItems items)
        {
            if (items != null )
            {
                CompanyName   = items.GetValue("CompanyName", "" );
                VendorType    = items.GetValue("VendorType", ' ');
                SoftwareSupplier = items.GetValue("SoftwareSupplier", "");
            }
        }

        public void SaveObjectData(cSaveItems items)
        {
            if (items !=null )
            {
                items.AddValue("CompanyName", CompanyName);
                items.AddValue("VendorType", VendorType);
                items.AddValue("SoftwareSupplier", SoftwareSupplier);
            }
        }
    }
}
