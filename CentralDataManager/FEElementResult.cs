/*
 * Stores every result value of one finite element, identified by an ElementID fixed at
 * construction. Most values are notifying properties over private fields whose setters raise
 * PropertyChanged only when the value really changes. nxx, nzz, nxz, fx, fz, gamma, n1, n2, ftot,
 * As_x, As_z, Sigma_c and U_sigma are plain auto-properties that raise nothing. The two GetValue
 * overloads map an LFKResultDisplayUnit onto those plain values, either picking one of a pair by a
 * coordinate character or returning a fixed field, and give 0 for any unit they do not list.
 * FEResult also uses instances with ID -1 as holders for minima and maxima.
 */
using Util.PropertyChanged;
using Util;

namespace CentralDataManager
{
    public class FEElementResult : ModelBase
    {
        #region Member

        // ElementID -> einziger Wert, der gesetzt werden muss

        // die folgenden sind Plattenbewehrungen
        private int mElementID;
        /// <summary>
        /// Backing fields for the eight As_u and As_o values, once for druck and once for zug; each
        /// is read and written only through its property.
        /// </summary>
        private double mAs_u_x_druck;
        private double mAs_u_y_druck;
        private double mAs_o_x_druck;
        private double mAs_o_y_druck;

        private double mAs_u_x_zug;
        private double mAs_u_y_zug;
        private double mAs_o_x_zug;
        private double mAs_o_y_zug;

        // die folgenden sind Plattenmomente in den jeweiligen Richtungen
        private double mmxx;
        /// <summary>
        /// Each of these is scaled by DataOutput.FixUnits but none of them is read by GetValue or
        /// tracked by FEResult's extremes.
        /// </summary>
        private double mmyy;
        private double mmxy;

        // die folgenden sind Plattenquerkräfte
        private double mvx;
        private double mvy;
        private double mv1;

        // die folgenden sind Plattenmomente in den Hauptrichtungen 1, 2
        private double mm1;
        private double mm2;

        // die folgenden sind Bügelbewehrung
        private double ma_sw;
        // die folgenden sind charakteristische Tragfähigkeiten
        private double mVrd_c;
        /// <summary>
        /// Vrd_c and Vrd_max, like a_sw, are neither scaled by FixUnits nor tracked for extremes.
        /// </summary>
        private double mVrd_max;
        // die folgende ist die maximale Verformung in Z-Richtung im globalen Koordinatensystem
        private double mVerformung;

        /// <summary>
        /// sigma_z is separate from the auto-property Sigma_c; only sigma_z is scaled by FixUnits,
        /// and only Sigma_c is returned by GetValue and tracked for extremes.
        /// </summary>
        private double msigma_z;
        #endregion
        #region Properties
        /// <summary>
        /// The constructor writes mElementID directly, so creating an element raises no ElementID
        /// notification; the private setter keeps the ID out of reach of other classes.
        /// </summary>
        public int ElementID {
            get { return mElementID; }
            private set
            {
                if (mElementID != value)
                {
                    mElementID = value;
                    OnPropertyChanged("ElementID");
                }
            }
        }
        // die folgenden sind Plattenbewehrungen
        // US X Richtung
        public double As_u_x_druck
        {
            get { return mAs_u_x_druck; }
            set
            {
                // The inequality guard suppresses the event when the same value is written again.
                // NaN is the exception: NaN != NaN is true, so writing NaN raises the event every
                // time, even when NaN is already stored.
                if (mAs_u_x_druck != value)
                {
                    mAs_u_x_druck = value;
                    OnPropertyChanged("As_u_x_druck");
                }
            }
        }

        // US Y Richtung
        public double As_u_y_druck
        {
            get { return mAs_u_y_druck; }
            set
            {
                // Same guard-then-notify pattern as As_u_x_druck; the name passed must match the
                // property name for bindings to refresh.
                if (mAs_u_y_druck != value)
                {
                    mAs_u_y_druck = value;
                    OnPropertyChanged("As_u_y_druck");
                }
            }
        }
        // OS X Richtung
        public double As_o_x_druck
        {
            get { return mAs_o_x_druck; }
            set
            {
                if (mAs_o_x_druck != value)
                {
                    mAs_o_x_druck = value;
                    OnPropertyChanged("As_o_x_druck");
                }
            }
        }
        // OS Y Richtung
        public double As_o_y_druck
        {
            get { return mAs_o_y_druck; }
            set
            {
                if (mAs_o_y_druck != value)
                {
                    mAs_o_y_druck = value;
                    OnPropertyChanged("As_o_y_druck"); ;
                }
            }
        }
        // US X Richtung
        public double As_u_x_zug
        {
            get { return mAs_u_x_zug; }
            set
            {
                // The zug values follow the same pattern and, like the druck values, are not read
                // by either GetValue overload.
                if (mAs_u_x_zug != value)
                {
                    mAs_u_x_zug = value;
                    OnPropertyChanged("As_u_x_zug");
                }
            }
        }

        // US Y Richtung
        public double As_u_y_zug
        {
            get { return mAs_u_y_zug; }
            set
            {
                if (mAs_u_y_zug != value)
                {
                    mAs_u_y_zug = value;
                    OnPropertyChanged("As_u_y_zug");
                }
            }
        }
        // OS X Richtung
        public double As_o_x_zug
        {
            get { return mAs_o_x_zug; }
            set
            {
                if (mAs_o_x_zug != value)
                {
                    mAs_o_x_zug = value;
                    OnPropertyChanged("As_o_x_zug");
                }
            }
        }
        // OS Y Richtung
        public double As_o_y_zug
        {
            get { return mAs_o_y_zug; }
            set
            {
                if (mAs_o_y_zug != value)
                {
                    mAs_o_y_zug = value;
                    OnPropertyChanged("As_o_y_zug"); ;
                }
            }
        }

        // die folgenden sind Plattenmomente in den jeweiligen Richtungen
        // mxx Moment in x-Richtung
        public double mxx
        {
            get { return mmxx; }
            set
            {
                // DataOutput.FixUnits writes this property, so scaling raises one notification
                // here per nonzero value, because 0 * 1000 equals 0 and fails the guard.
                if (mmxx != value)
                {
                    mmxx = value;
                    OnPropertyChanged("mxx");
                }
            }
        }
        // myy Moment in y-Richtung
        public double myy
        {
            get { return mmyy; }
            set
            {
                if (mmyy != value)
                {
                    mmyy = value;
                    OnPropertyChanged("myy");
                }
            }
        }
        // mxy Moment in x-y-Richtung
        public double mxy
        {
            get { return mmxy; }
            set
            {
                if (mmxy != value)
                {
                    mmxy = value;
                    OnPropertyChanged("mxy");
                }
            }
        }

        // die folgenden sind Plattenquerkräfte
        public double vx
        {
            // vx, vy and v1 are all scaled by FixUnits and are not tracked by FEResult's extremes.
            get { return mvx; }
            set
            {
                if (mvx != value)
                {
                    mvx = value;
                    OnPropertyChanged("vx");
                }
            }
        }
        public double vy
        {
            get { return mvy; }
            set
            {
                if (mvy != value)
                {
                    mvy = value;
                    OnPropertyChanged("vy");
                }
            }
        }
        public double v1
        {
            get { return mv1; }
            set
            {
                if (mv1 != value)
                {
                    mv1 = value;
                    OnPropertyChanged("v1");
                }
            }
        }

        // die folgenden sind Plattenmomente in den Hauptrichtungen 1, 2
        public double m1
        {
            get { return mm1; }
            set
            {
                // m1 and m2 are scaled by FixUnits like mxx; GetValue does not return them.
                if (mm1 != value)
                {
                    mm1 = value;
                    OnPropertyChanged("m1");
                }
            }
        }
        public double m2
        {
            get { return mm2; }
            set
            {
                if (mm2 != value)
                {
                    mm2 = value;
                    OnPropertyChanged("m2");
                }
            }
        }


        // die folgenden sind Bügelbewehrung
        public double a_sw
        {
            get { return ma_sw; }
            set
            {
                // Not touched by FixUnits and not part of the extremes scan in FEResult.
                if (ma_sw != value)
                {
                    ma_sw = value;
                    OnPropertyChanged("a_sw");
                }
            }
        }


        // die folgenden sind charakteristische Tragfähigkeiten
        public double Vrd_c
        {
            get { return mVrd_c; }
            set
            {
                if (mVrd_c != value)
                {
                    mVrd_c = value;
                    OnPropertyChanged("Vrd_c");
                }
            }
        }
        public double Vrd_max
        {
            get { return mVrd_max; }
            set
            {
                if (mVrd_max != value)
                {
                    mVrd_max = value;
                    OnPropertyChanged("Vrd_max");
                }
            }
        }

        // die folgende ist die maximale Verformung in jede Richtung im globalen Koordinatensystem
        public double Verformung
        {
            get { return mVerformung; }
            set
            {
                if (mVerformung != value)
                {
                    mVerformung = value;
                    // Calls an OnPropertyChanged overload that also receives the new value, unlike
                    // the other setters, which pass only the name.
                    OnPropertyChanged("Verformung", value);
                }
            }
        }
        public double sigma_z
        {
            get { return msigma_z; }
            set
            {
                if (msigma_z != value)
                {
                    msigma_z = value;
                    OnPropertyChanged("sigma_z");
                }
            }
        }


        // Membrankräfte im globalen Koordinatensystem in einem Punkt

        public double nxx { get; set; }
        /// <summary>
        /// Auto-properties have no guard and raise no PropertyChanged, so views bound to them see
        /// no update, including after the in-place scaling in DataOutput.FixUnits.
        /// </summary>
        public double nzz { get; set; }
        public double nxz { get; set; }

        public double fx { get; set; }
        public double fz { get; set; }
        /// <summary>
        /// gamma is read by neither GetValue overload, by FixUnits nor by the extremes scan.
        /// </summary>
        public double gamma { get; set; }
        public double n1 { get; set; }
        public double n2 { get; set; }
        public double ftot { get; set; }

        /// <summary>
        /// As_x and As_z are the reinforcement values that GetValue returns and FEResult tracks for
        /// extremes; FixUnits leaves them unscaled.
        /// </summary>
        public double As_x { get; set; }
    
        public double As_z { get; set; }

        /// <summary>
        /// Returned by GetValue regardless of coordinate and included in the extremes, but not
        /// scaled by FixUnits.
        /// </summary>
        public double Sigma_c { get; set; }
        public double U_sigma { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Only the ID is set; every numeric value starts at 0. FEResult passes -1 for its min/max
        /// holders, so there -1 names no real element.
        /// </summary>
        public FEElementResult(int elementID)
        {
            mElementID = elementID;
        }


        // aus einer Richtung bzw. einer Summe 
        public double GetValue(LFKResultDisplayUnit valueToShow, char coordinate)
        {
            // Units not listed below fall to default and yield 0, which reads the same as a real
            // zero result.
            switch (valueToShow)
            {

                // Only lowercase 'x' selects the first value; any other char, 'X' or 'z' included,
                // selects the second. Nxx and Nxy share the nxx/nzz pair, so Nxx with 'z' returns
                // nzz just as Nxy with 'z' does.
                case LFKResultDisplayUnit.Nxx:
                    if (coordinate == 'x')
                        return this.nxx;
                    else
                        return this.nzz;

                case LFKResultDisplayUnit.Nxy:
                    if (coordinate == 'x')
                        return this.nxx;
                    else
                        return this.nzz;

                // Nxz, Ftot, SigmaC and USigma each have a single field and ignore the coordinate.
                case LFKResultDisplayUnit.Nxz:
                    return this.nxz;

                // N1 and N2 both choose between n1 and n2 by coordinate, so N2 with 'x' returns
                // n1.
                case LFKResultDisplayUnit.N1:
                    if (coordinate == 'x')
                        return this.n1;
                    else
                        return this.n2;

                case LFKResultDisplayUnit.N2:
                    if (coordinate == 'x')
                        return this.n1;
                    else
                        return this.n2;

                // Fx and Fz share the fx/fz pair in the same way.
                case LFKResultDisplayUnit.Fx:
                    if (coordinate == 'x')
                        return this.fx;
                    else
                        return this.fz;

                case LFKResultDisplayUnit.Fz:
                    if (coordinate == 'x')
                        return this.fx;
                    else
                        return this.fz;

                case LFKResultDisplayUnit.Ftot:
                    return this.ftot;

                // As and AsTan share the As_x/As_z pair, so the unit alone does not decide the
                // field here.
                case LFKResultDisplayUnit.As:
                    if (coordinate == 'x')
                        return this.As_x;
                    else
                        return this.As_z;

                case LFKResultDisplayUnit.AsTan:
                    if (coordinate == 'x')
                        return this.As_x;
                    else
                        return this.As_z;

                case LFKResultDisplayUnit.SigmaC:
                    return this.Sigma_c;

                case LFKResultDisplayUnit.USigma:
                    return this.U_sigma;

                default:
                    return 0;
            }
        }

        // rein Vektoriell, als summe
        public double GetValue(LFKResultDisplayUnit valueToShow)
        {
            // Each unit maps to one fixed field. The result equals the two-argument overload
            // called with 'x' for Nxx, N1, Fx and As, and with any other char for Nxy, N2, Fz and
            // AsTan; for example Nxy returns nzz and AsTan returns As_z.
            switch (valueToShow)
            {

                case LFKResultDisplayUnit.Nxx:
                        return this.nxx;

                case LFKResultDisplayUnit.Nxy:
                        return this.nzz;

                case LFKResultDisplayUnit.Nxz:
                    return this.nxz;

                case LFKResultDisplayUnit.N1:
                        return this.n1;

                case LFKResultDisplayUnit.N2:
                    return this.n2;

                case LFKResultDisplayUnit.Fx:
                        return this.fx;

                case LFKResultDisplayUnit.Fz:
                        return this.fz;

                case LFKResultDisplayUnit.Ftot:
                    return this.ftot;

                case LFKResultDisplayUnit.As:
                        return this.As_x;

                case LFKResultDisplayUnit.AsTan:
                        return this.As_z;

                case LFKResultDisplayUnit.SigmaC:
                    return this.Sigma_c;

                case LFKResultDisplayUnit.USigma:
                    return this.U_sigma;

                // As in the other overload, an unlisted unit returns 0.
                default:
                    return 0;
            }
        }
        #endregion
    }
}
