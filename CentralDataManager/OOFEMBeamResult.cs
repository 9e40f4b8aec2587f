/*
 * Stores the raw output for one beam element, identified by Id. It has 12-entry arrays of local
 * displacements and local end forces, and 6-entry strain and stress arrays for each of Gp1, Gp2
 * and Gp3. The arrays are plain, settable storage with no derived values.
 */
namespace CentralDataManager
{
    public class OOFEMBeamResult
    {
        public int Id
        {
            get;
            set;
        }
        public double[] LocalDisplacements
        {
            get;
            set;
        }
        public double[] LocalEndForces
        {
            get;
            set;
        }

        public double[] Gp1Strains
        {
            get;
            set;
        }
        public double[] Gp1Stresses
        {
            get;
            set;
        }
        public double[] Gp2Strains
        {
            get;
            set;
        }
        public double[] Gp2Stresses
        {
            get;
            set;
        }
        public double[] Gp3Strains
        {
            get;
            set;
        }
        public double[] Gp3Stresses
        {
            get;
            set;
        }

        public OOFEMBeamResult(int id)
        {
            this.Id = id;
            // Every array is allocated zero-filled here, so code filling it can write entries by
            // index straight away. The setters can still replace any array with one of a different
            // length.
            this.LocalDisplacements = new double[12];
            this.LocalEndForces = new double[12];
            this.Gp1Strains = new double[6];
            this.Gp1Stresses = new double[6];
            this.Gp2Strains = new double[6];
            this.Gp2Stresses = new double[6];
            this.Gp3Strains = new double[6];
            this.Gp3Stresses = new double[6];

        }
    }
}
