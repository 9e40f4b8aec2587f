/*
 * Returns a load factor per load-case type: 1.35 for EigenGewichtKonstant and 1.5 for every other
 * value.
 */
namespace Util
{
  public class LastfallFaktoren
  {
    
    public static double FaktorFürLastfallArt(LastfallArten typ)
    {
      // default Eurocode
      if (typ == LastfallArten.EigenGewichtKonstant)
      {
        return 1.35;
      }
      else
      {
        return 1.5;
      }
    }
    

  }
}
