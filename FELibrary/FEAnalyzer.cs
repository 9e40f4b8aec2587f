/*
 * Turns OOFEM results stored in DataManager.Instance.Output into FE results. For a load case it
 * copies each element's values one to one. For a load-case combination it also copies node
 * displacements and reactions. It then runs Biegebemessung on each element, which turns the
 * principal forces into forces along two reinforcement directions, derives the required and
 * minimum reinforcement and the concrete compression utilisation, and flags exceedances on the
 * shared combination result. The OOFEM results must already be stored for the given load case or
 * combination before Analyze is called.
 */
using CentralDataManager;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FELibrary {
    public class FEAnalyzer {

        private static NLog.Logger logger = LogManager.GetCurrentClassLogger();

        // converts the result element node of oofem to the corresponding FE result object
        private void OOFEMToFEElement(CentralDataManager.OOFEMElementResult oElem, FEElementResult feElem) {
            // This copies each value from the OOFEM element result, field for field, with no
            // conversion; any new result field has to be added here for both Analyze methods to
            // pass it on.
            feElem.mxx = oElem.mxx;
            feElem.myy = oElem.myy;
            feElem.mxy = oElem.mxy;
            feElem.m1 = oElem.m1;
            feElem.m2 = oElem.m2;
            feElem.vx = oElem.vx;
            feElem.vy = oElem.vy;
            feElem.v1 = oElem.v1;
            feElem.sigma_z = oElem.sigma_z;
            feElem.nzz = oElem.nzz;
            feElem.nxx = oElem.nxx;
            feElem.nxz = oElem.nxz;
            feElem.fx = oElem.fx;
            feElem.fz = oElem.fz;
            feElem.gamma = oElem.gamma;
            feElem.n1 = oElem.n1;
            feElem.n2 = oElem.n2;
            feElem.ftot = oElem.ftot;
        }

        // analyzes the given input parameters (loadcase only) and calculates the results
        public void Analyze(DataModel.Lastfall lf) {
            // The entry for lf must already hold its OOFEM result; each element is added under its
            // own OOFEM ID.
            LastfallResult lastfallResult = DataManager.Instance.Output.LastfallErgebnisse[lf];

            foreach(OOFEMElementResult oElem in lastfallResult.OOFEMResult.ElementResults.Values) {
                int ID = oElem.ID;
                FEElementResult feElem = new FEElementResult(ID);
                OOFEMToFEElement(oElem, feElem);
                lastfallResult.FEResult.FEElementResults.Add(ID, feElem);
            }
        }

        // analyzes the given loadcase combination and calculates the results
        public void Analyze(DataModel.LastfallKombination lfk) {
            LFKResult lfkResult = DataManager.Instance.Output.LFKErgebnisse[lfk];
            OOFEMResultNew oofemResult = lfkResult.OOFEMResult;

            // loop through node results
            foreach (OOFEMNodeResult oNode in oofemResult.NodeResults.Values) {
                int ID = oNode.ID;
                FENodeResult feNode = new FENodeResult(ID);
                // Only the first degree of freedom's value is kept as FHG1, while all six
                // reactions are copied in Dof order.
                feNode.FHG1 = oNode.Dof1.Value;
                feNode.Reactions[0] = oNode.Dof1.Reaction;
                feNode.Reactions[1] = oNode.Dof2.Reaction;
                feNode.Reactions[2] = oNode.Dof3.Reaction;
                feNode.Reactions[3] = oNode.Dof4.Reaction;
                feNode.Reactions[4] = oNode.Dof5.Reaction;
                feNode.Reactions[5] = oNode.Dof6.Reaction;
                lfkResult.FEResult.FENodeResults.Add(ID, feNode);
            }

            // loop through element results
            foreach(KeyValuePair<Int32, OOFEMElementResult> kvp in oofemResult.ElementResults) {
                OOFEMElementResult oElem = kvp.Value;
                int ID = kvp.Key;

                // save all required parameters
                DataModel.BetonDaten betondaten = DataManager.Instance.Output.TriangleResult.CurrentTriangles[ID - 1].Betondaten;

                double nxx = oElem.nxx;
                double nzz = oElem.nzz;
                double nxz = oElem.nxz;
                double n1 = oElem.n1;
                double n2 = oElem.n2;


                // add feElementResult for this element with this load case
                FEElementResult feElem = new FEElementResult(ID);
                // convert OOFEM result element to FE result element
                OOFEMToFEElement(oElem, feElem);

                // calculate flächenbewehrung and other stuff
                Biegebemessung(nxx, nzz, nxz, n1, n2, betondaten, ID, feElem, lfkResult);

                // add feElementResult for this element with the corresponding load case combination
                lfkResult.FEResult.FEElementResults.Add(ID, feElem);
            }
        }

        // biegebemessung
        void Biegebemessung(double nxx, double nzz, double nxz, double n1, double n2, DataModel.BetonDaten betondaten, int ID, FEElementResult feresult, LFKResult lfkResult) {
            // The element's membrane forces, principal forces, concrete data and the current norm
            // give As_x, As_z, U_sigma and Sigma_c on feresult. A bar-ratio or compression
            // exceedance sets a flag on lfkResult that this method only ever sets to true, so one
            // element is enough to mark the whole combination.
            Util.Norm norm = DataManager.Instance.Input.CurrentNorm;
            // fck wird für die Bemessung nur im Tragmodell benötigt, denn es handelt sich hier um Farbeninkrement ausserhalb des Auflagerbereichs
            Util.Betonklasse betonklasse = Util.Betonfestigkeiten.GetConcreteclassByName(betondaten.ConcreteClass);

            bool verwendeMindestbewehrung = DataManager.Instance.Input.VerwendeMindestbewehrung;

            double fck = betonklasse.fck;
            double t = betondaten.ThicknessInM;
            double FsRd = 500;

            // in rad
            double pi = Math.PI;

            // When n1 is 0, q is infinite or NaN; only the n1 != 0 branch below uses it.
            double q = n2 / n1;
            // Atan keeps this within -pi/4..pi/4, and it reaches ±pi/4 only when nxx == nzz and
            // nxz != 0 make the quotient infinite. With nxz = 0 and nxx == nzz the quotient is 0/0
            // = NaN, every comparison fails, and the nxz == 0 branch sets alpha_m to 0.
            double alpha_m_hdw = (0.5 * Math.Atan((2 * nxz) / (nxx - nzz)));
            double alpha_m = 0;
            if(ID == 747 || ID == 728) {
                Console.WriteLine();
            }
            // evtl. ist dies auch nur für die Hauptdruckspannungen von Bedeutung.
            if(alpha_m_hdw > 0 &&
              alpha_m_hdw < (pi / 4)) {
                alpha_m = (0.5 * Math.Atan((2 * nxz) / (nxx - nzz)));
            } else if(alpha_m_hdw < 0 &&
                alpha_m_hdw > (-pi / 4)) {
                alpha_m = (0.5 * Math.Atan((2 * nxz) / (nxx - nzz)));
            } else if(alpha_m_hdw >= (pi / 4) &&
                alpha_m_hdw <= (pi / 2)) {
                // The quotient is +infinity when nxz > 0 and nxx == nzz. Then alpha_m_hdw is
                // exactly pi/4, so alpha_m = pi/2 - pi/4 = pi/4.
                alpha_m = ((pi / 2) - alpha_m_hdw);
            } else if (nxz == 0) {
                alpha_m = 0;
            } else if (nxz != 0 && nxx == nzz) {
                // This is reached when -infinity gives alpha_m_hdw = -pi/4, and it also yields
                // pi/4.
                alpha_m = pi / 4;
            } else {
                // wenn alpha sich nicht ermitteln lässt dann wird es 0 gesetzt, da es für den weiteren Rechnungsverlauf benötigt wird
                logger.Info($"FEHLER: alpha_m nicht gesetzt.\n alpha_m_hdw = {alpha_m_hdw}; nxx = {nxx}; nxy = {nxz}");
            }

            // two perpendicular Bewehrungsrichtungen
            double alpha_x = alpha_m + (pi / 2);
            // For alpha_m = 0 the angles are alpha_x = pi/2, alpha_y = pi/4 and alpha_xy = 3pi/4.
            double alpha_y = alpha_m + (pi / 4);
            double alpha_xy = alpha_m + (3 * pi / 4);
            double nx = 0;
            double ny = 0;
            double nxy = 0;

            double n_x;
            double n_y;
            double n_x_alt;
            double n_y_alt;
            double n_xy_alt;
            double n_xy;

            // plasticity theory
            if(n1 == 0) {
                // This branch has no q in it, so the division n2 / n1 above has no effect here.
                n_x = (n1 * Math.Sin(alpha_x) * Math.Sin(alpha_y) + n2 * Math.Cos(alpha_x) * Math.Cos(alpha_y)) / (Math.Sin(alpha_x - alpha_m) * Math.Sin(alpha_y - alpha_m));
                n_y = (n1 * Math.Sin(alpha_x) * Math.Sin(alpha_xy) + n2 * Math.Cos(alpha_x) * Math.Cos(alpha_xy)) / (Math.Sin(alpha_x - alpha_m) * Math.Sin(alpha_xy - alpha_m));
                n_x_alt = (n1 * Math.Sin(alpha_m) * Math.Sin(alpha_y) + n2 * Math.Cos(alpha_m) * Math.Cos(alpha_y)) / (Math.Sin(alpha_x - alpha_m) * Math.Sin(alpha_x - alpha_y));
                n_y_alt = (n1 * Math.Sin(alpha_m) * Math.Sin(alpha_xy) + n2 * Math.Cos(alpha_m) * Math.Cos(alpha_xy)) / (Math.Sin(alpha_x - alpha_m) * Math.Sin(alpha_x - alpha_xy));
                n_xy_alt = (-n1 * Math.Sin(alpha_m) * Math.Sin(alpha_x) + n2 * Math.Cos(alpha_m) * Math.Cos(alpha_x)) / (Math.Sin(alpha_x - alpha_y) * Math.Sin(alpha_y - alpha_m));
                n_xy = (-n1 * Math.Sin(alpha_m) * Math.Sin(alpha_x) + n2 * Math.Cos(alpha_m) * Math.Cos(alpha_x)) / (Math.Sin(alpha_x - alpha_xy) * Math.Sin(alpha_xy - alpha_m));
            } else {
                // For alpha_m = 0 this branch gives n_x = n_y = n1, n_x_alt = n_y_alt = n1*q = n2,
                // and both shear terms are zero. For example, n1 = 3 and n2 = 1 give nx = 3 and ny
                // = 1 whichever set is picked below.
                n_x = n1 * ((Math.Cos(alpha_m) * Math.Sin(alpha_y) - q * Math.Sin(alpha_m) * Math.Cos(alpha_y))  
                    / (Math.Sin(alpha_y-alpha_m)));
                n_y = n1 * ((Math.Cos(alpha_m) * Math.Sin(alpha_xy) - q * Math.Sin(alpha_m) * Math.Cos(alpha_xy)) 
                    / (Math.Sin(alpha_xy-alpha_m)));
                n_x_alt = n1 * ((Math.Sin(alpha_m) * Math.Sin(alpha_y) + q * Math.Cos(alpha_m) * Math.Cos(alpha_y)) 
                    / (Math.Cos(alpha_y-alpha_m)));
                n_y_alt = n1 * ((Math.Sin(alpha_m) * Math.Sin(alpha_xy) + q * Math.Cos(alpha_m) * Math.Cos(alpha_xy)) 
                    / (Math.Cos(alpha_xy-alpha_m)));
                n_xy_alt = -n1 * (1-q) * (Math.Sin(2*alpha_m) 
                    / (Math.Sin(2*alpha_y - 2*alpha_m)));
                n_xy = -n1 * (1-q) * (Math.Sin(2 * alpha_m)
                    / (Math.Sin(2 * alpha_xy - 2 * alpha_m)));
            }

            //number: 7
            if(n1 > 0 && n2 > 0) {
                // Each case keeps the set whose n_xy_alt sign fits (strict < 0 here and in the n1
                // > 0, n2 < 0 case, <= 0 in the others). It then swaps nx and ny when nxx <= nzz.
                // Sign combinations not listed, such as n1 < 0 with n2 >= 0, or n1 == 0 with n2 >=
                // 0, leave nx, ny and nxy at 0.
                if (n_xy_alt < 0) {
                    nx = n_x;
                    ny = n_x_alt;
                    nxy = n_xy_alt;
                } else {
                    nx = n_y;
                    ny = n_y_alt;
                    nxy = n_xy;
                }
                if (nxx > nzz) {
                    // keep the current order
                } else {
                    double temp = nx;
                    nx = ny;
                    ny = temp;
                }
            }
            // number: 4.1
            else if (n1 > 0 && n2 == 0) {
                if (n_xy_alt <= 0) {
                    nx = n_x;
                    ny = n_x_alt;
                    nxy = n_xy_alt;
                } else {
                    nx = n_y;
                    ny = n_y_alt;
                    nxy = n_xy;
                }
                if (nxx > nzz) {
                    // keep the current order
                } else {
                    double temp = nx;
                    nx = ny;
                    ny = temp;
                }
            }
            // number: 6
            else if (n1 > 0 && n2 < 0) {
                if (n_xy_alt < 0) {
                    nx = n_x;
                    ny = n_x_alt;
                    nxy = n_xy_alt;
                } else {
                    nx = n_y;
                    ny = n_y_alt;
                    nxy = n_xy;
                }
                if (nxx > nzz) {
                    // keep the current order
                } else {
                    double temp = nx;
                    nx = ny;
                    ny = temp;
                }
            } else if (n1 == 0 && n2 < 0) {
                if (n_xy_alt <= 0) {
                    nx = n_x;
                    ny = n_x_alt;
                    nxy = n_xy_alt;
                } else {
                    nx = n_y;
                    ny = n_y_alt;
                    nxy = n_xy;
                }
                if (nxx > nzz) {
                    // keep the current order
                } else {
                    double temp = nx;
                    nx = ny;
                    ny = temp;
                }
            }

            // number: 1
            else if (n1 < 0 && n2 < 0) {
                if (n_xy_alt <= 0) {
                    nx = n_x;
                    ny = n_x_alt;
                    nxy = n_xy_alt;
                } else {
                    nx = n_y;
                    ny = n_y_alt;
                    nxy = n_xy;
                }
                if (nxx > nzz) {
                    // keep the current order
                } else {
                    double temp = nx;
                    nx = ny;
                    ny = temp;
                }
            }


            // the reinforcement
            double asx = 0;
            double asz = 0;
            double sigma_cd;
            double U_sigma;
            double sigma_cd_max;

            double Asmin = 0;
            double Asminx = 0;

            if (nx > 0) {
                // Only tension needs steel. The force is divided by the design steel strength FsRd
                // / Gamma_s and scaled by 10000. With Gamma_s = 1.15 the strength is about 434.8,
                // so nx = 0.2 gives asx ≈ 4.6.
                asx = nx / (FsRd / norm.Gamma_s) * 10000;
            }

            if (ny > 0) {
                asz = ny / (FsRd / norm.Gamma_s) * 10000;
            }

            // The limit is 400 * t, so it is 80 for t = 0.2. The check uses the computed demand
            // only, because the minimum reinforcement is added after it.
            if(asx >= 4 * t * 100 || asz >= 4 * t * 100) {
                lfkResult.BewehrungsgradÜberschritten = true;
            }

            // check the compressive stress
            if(n2 < 0) {
                // nxy is overwritten here with the compressive force -n2, and that value is also
                // what the EC2_0_88 minimum reinforcement uses further down.
                nxy = -n2;
                sigma_cd = nxy / t;
                // Small compression is treated as zero. For example, n2 = -0.004 with t = 0.2
                // gives 0.02, which becomes 0.
                if(sigma_cd < 0.05) {
                    sigma_cd = 0;
                }
            } else {
                sigma_cd = 0;
            }
            Console.WriteLine($"Element: {ID} asx: {asx} asy: {asz} sigma_c: {sigma_cd} nx: {nx} ny: {ny} nz: {nxy} alpha_m: {alpha_m} alpha_m_HDW: {alpha_m_hdw}");

            double sigma_Rd = fck * norm.Alpha_cc / norm.Gamma_c;
            sigma_cd_max = DataManager.Instance.Input.SigmaRdMaxFaktor * sigma_Rd;
            // With fck = 30, Alpha_cc = 1, Gamma_c = 1.5 and a factor of 0.6, sigma_cd_max is 12.
            // A sigma_cd of 6 then gives U_sigma = 0.5, and only values above 1 set the flag.
            U_sigma = sigma_cd / sigma_cd_max;

            if(U_sigma > 1) {
                lfkResult.DruckspannungÜberschritten = true;
            }

            // The Mindestbewehrung differs between the Normen
            if (verwendeMindestbewehrung) {
                if(norm.Type == Util.NormType.EC2_0_88) {
                    // With nxy = 0 and t = 0.2 the second term wins: 0.0015 * 0.2 * 10000 = 3.
                    Asmin = 10000 * Math.Max(0.15 * nxy / (FsRd / norm.Gamma_s), 0.0015 * t);
                } else if(norm.Type == Util.NormType.EC2_0_86 || norm.Type == Util.NormType.EC2_0_87) {
                    // This gives 4 for t = 0.2, and norm types not listed keep Asmin at 0.
                    Asmin = 20 * t;
                }
                Asminx = DataManager.Instance.Input.AsMinXFaktor * Asmin;
            }

            // Without minimum reinforcement both minima stay 0, so the computed values, which are
            // never negative, pass through unchanged; asx takes the scaled Asminx, while asz takes
            // Asmin.
            asx = Math.Max(asx, Asminx);
            asz = Math.Max(asz, Asmin);

            feresult.As_x = asx;
            feresult.As_z = asz;
            feresult.U_sigma = U_sigma;
            feresult.Sigma_c = sigma_cd;
        }
    }
}
