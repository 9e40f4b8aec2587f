/*
 * Holds the named strength values of one concrete class; the constructor sets them and nothing
 * else in the class changes them afterwards.
 */
namespace Util
{
  public class Betonklasse
  {

    public string Name { get; private set; }
    public string ShortName { get; private set; }
    public double fck { get; private set; }
    public double fck_cube { get; private set; }
    public double fcm { get; private set; }
    public double fctm { get; private set; }
    public double fctk_005 { get; private set; }
    public double fctk_095 { get; private set; }
    public double Ecm { get; private set; }

    public Betonklasse(string name, double vfck, double vfckcube, double vfcm, double vfctm, double vfctk005, double vfctk095, double vecm)
    {
      Name = name;
      // Dropping the slash gives the key form that GetConcreteclassByName uses, e.g. "C30/37"
      // becomes "C3037". A null name throws here.
      ShortName = name.Replace("/", "");
      fck = vfck;
      fck_cube = vfckcube;
      fcm = vfcm;
      fctm = vfctm;
      fctk_005 = vfctk005;
      fctk_095 = vfctk095;
      Ecm = vecm;
    }
  }
}
