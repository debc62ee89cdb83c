using System;
using System.IO;
using CydaZo.Systems;

namespace CydaZo.Stubs
{
    /// <summary>
    /// Stand-in for the CAD host, the drawing program that calls GravixSystem.CreateStackCode with
    /// its callbacks; the host is not part of this build. It fills the record from a Stack object
    /// of the input (the record's field names as keys) and prints each block the host would create
    /// and draw.
    /// </summary>
    public class CadHost
    {
        readonly TextWriter output;

        public CadHost(TextWriter output)
        {
            this.output = output;
        }

        public static GravixStackCodeRecord Record(cSaveItems items)
        {
            object record = new GravixStackCodeRecord();
            var getValue = typeof(cSaveItems).GetMethod("GetValue");
            foreach (var item in items)
            {
                var field = typeof(GravixStackCodeRecord).GetField(item.Name);
                if (field == null)
                    throw new ArgumentException("GravixStackCodeRecord has no field " + item.Name);
                field.SetValue(record, getValue.MakeGenericMethod(field.FieldType).Invoke(items, new[] { item.Name, field.GetValue(record) }));
            }
            return (GravixStackCodeRecord)record;
        }

        public bool CreateBlock(string bname, string lname, double width, double lheight, double rheight, bool upperstem)
        {
            output.WriteLine(FormattableString.Invariant($"  create {bname} on {lname}: width {width}, left height {lheight}, right height {rheight}")
                + (upperstem ? ", upper stem" : ""));
            return true;
        }

        public bool DrawBlock(PointD point, double rotation, string bname, string lname, float lineweight, int hash)
        {
            output.WriteLine(FormattableString.Invariant($"  draw {bname} on {lname} at {point.X}, {point.Y}, rotation {rotation}"));
            return true;
        }
    }
}
