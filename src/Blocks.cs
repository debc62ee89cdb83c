/*
 * Holds a named block size, a height and a width, and moves it to and from a cSaveItems store
 * under the keys WallName, Height and Width.
 */
namespace CydaZo
{
    public class Blocks
    {
        public string Vendor { get; set; }

        public string Name { get; set; }

        public double Ht { get; set; }

        public double Width { get; set; }

        public Blocks(string vname, double vht, double vwidth)
        {
            Name = vname;
            Ht = vht;
            Width = vwidth;
        }

        /// <summary>
        /// Copies Name, Ht and Width only, so Vendor is left null on the copy.
        /// </summary>
        public Blocks(Blocks block)
        {
            Name = block.Name;
            Ht = block.Ht;
            Width = block.Width;
        }

        public Blocks(cSaveItems items)
        {
            LoadObjectData(items);
        }

        /// <summary>
        /// This method is virtual and is called from a constructor, so a derived override runs
        /// before the derived constructor body; a null store leaves the properties at their
        /// defaults.
        /// </summary>
        public virtual void LoadObjectData(cSaveItems items)
        {
            if (items == null) return;
            Name = items.GetValue("WallName", "");
            Ht = items.GetValue("Height", 0.0);
            Width = items.GetValue("Width", 0.0);
        }

        public virtual void SaveObjectData(cSaveItems items)
        {
            items.AddValue("WallName", Name);
            items.AddValue("Height", Ht);
            items.AddValue("Width", Width);
        }
    }
}
