
/*
 * Reinforcing subtype that adds no members; its constructor does nothing beyond the base.
 */
namespace CydaZo
{
  public class ReinforcingStiffness : Reinforcing
  {
    public ReinforcingStiffness()
    {
    }
  }
}
