/*
 * Extends the base Factors with five float arrays: GdSf and GdEvCon with five slots, and RfRr,
 * RfCr and RfSf with three. The copy constructor and Copy both run the base copy first. They then
 * copy element by element into this object's own arrays, so the source and the copy never share an
 * array. LoadObjectData and SaveObjectData read and write the same five keys on cSaveItems after
 * the base data.
 */
using System.Windows.Forms;
using CydaZo;

namespace CydaZo
{
  public class FactorsStiffness : Factors
  {
    public float[] GdSf { get; set; } = new float[5];
    public float[] RfRr { get; set; } = new float[3];
    public float[] RfCr { get; set; } = new float[3];
    public float[] RfSf { get; set; } = new float[3];

    public float[] GdEvCon { get; set; } = new float[5];

    public FactorsStiffness(FactorsStiffness factorsStiffness)
      : base(factorsStiffness)
    {
      // A null source keeps the arrays created by the property initializers.
      if (factorsStiffness == null) return;
      for (var i = 0; i < 5; i++)
        GdSf[i] = factorsStiffness.GdSf[i];
      for (var i = 0; i < 3; i++)
        RfRr[i] = factorsStiffness.RfRr[i];
      for (var i = 0; i < 3; i++)
        RfCr[i] = factorsStiffness.RfCr[i];
      for (var i = 0; i < 3; i++)
        RfSf[i] = factorsStiffness.RfSf[i];
      for (var i = 0; i < 5; i++)
        GdEvCon[i] = factorsStiffness.GdEvCon[i];
    }

    public FactorsStiffness(Factors factors)
      : base(factors)
    {
    }

    /// <summary>
    /// The loops use the fixed lengths 5 and 3, so the arrays of both objects must be at least that
    /// long; loading can replace them with arrays of another length.
    /// </summary>
    public void Copy(FactorsStiffness factorsStiffness)
    {
      base.Copy(factorsStiffness);

      for (var i = 0; i < 5; i++)
        GdSf[i] = factorsStiffness.GdSf[i];
      for (var i = 0; i < 3; i++)
        RfRr[i] = factorsStiffness.RfRr[i];
      for (var i = 0; i < 3; i++)
        RfCr[i] = factorsStiffness.RfCr[i];
      for (var i = 0; i < 3; i++)
        RfSf[i] = factorsStiffness.RfSf[i];
      for (var i = 0; i < 5; i++)
        GdEvCon[i] = factorsStiffness.GdEvCon[i];
    }

    public FactorsStiffness()
    {
    }

    public FactorsStiffness(cSaveItems items)
    {
      LoadObjectData(items);
    }

    public sealed override void LoadObjectData(cSaveItems items)
    {
      base.LoadObjectData(items);
      if (items == null) return;
      // Each load replaces the array reference with what GetValue returns. The defaults passed are
      // five zeros for the Gd arrays and three ones for the Rf arrays.
      GdSf = items.GetValue("GdSf", new float[5]);
      GdEvCon = items.GetValue("GdEvCon", new float[5]);
      RfCr = items.GetValue("RfCr", new float[] { 1.0f, 1.0f, 1.0f });
      RfRr = items.GetValue("RfRr", new float[] { 1.0f, 1.0f, 1.0f });
      RfSf = items.GetValue("RfSf", new float[] { 1.0f, 1.0f, 1.0f });
    }

    public override void SaveObjectData(cSaveItems items)
    {
      base.SaveObjectData(items);
      if (items != null)
      {
        items.AddValue("GdSf", GdSf);
        items.AddValue("GdEvCon", GdEvCon);
        items.AddValue("RfCr", RfCr);
        items.AddValue("RfRr", RfRr);
        items.AddValue("RfSf", RfSf);
      }
    }
  }
}
