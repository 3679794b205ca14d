/*
 * Builds element matrices for two-dimensional finite elements: the stiffness of a bar, the
 * stiffness, load vector and section results of a beam, an isotropic elastic matrix for several
 * stress states, and the stiffness and load vectors of a four-node quadrilateral and a three-node
 * triangle. Every method is static and takes node coordinates as row matrices ex and ey, element
 * properties in ep and loads in eq. No state is shared between calls, so they can run in any
 * order. The D returned by Hooke is the matrix the plane element methods expect. The quadrilateral
 * method uses ElementWiseMultiplication to combine Gauss weights and shape function factors.
 */
using Emu.Mathematics;
using System;

namespace Emu.Structural.MatrixStiffness
{
    public static class CALFEM
    {
        #region Bar elements
        public static IFeMatrix Bar2e(IFeMatrix ex, IFeMatrix ey, IFeMatrix ep)
        {
            #region Definition of indecies
            int ex1 = 0;
            int ex2 = 1;
            int ey1 = 0;
            int ey2 = 1;
            int EA = 0;
            int r = 1;
            #endregion
            double E = ep[0, EA];
            double A = ep[0, r];


            // eex is the column (dx, dy) from node 1 to node 2, and the 1x1 product eex^T·eex
            // holds the squared length, so its determinant is that entry. For nodes (0,0) and
            // (3,4), eex = (3,4), the product is 25 and L = 5.
            IFeMatrix eex = MatrixFactory.CreateDefaultMatrix(new double[,] { { ex[0, ex2] - ex[0, ex1] }, { ey[0, ey2] - ey[0, ey1] } });
            double L = Math.Sqrt(eex.Transpose().Multiply(eex).Determinant());
            IFeMatrix Ke = MatrixFactory.CreateDefaultMatrix(new double[,]
                {
                    {1, -1 },
                    {-1, 1 }
                }
            );
            // Axial stiffness k is the product of the first two ep entries divided by L. The 2x2
            // pattern couples the axial displacements of the two ends.
            Ke.Multiply((E * A) / L);
            // n is the unit direction row; in the (3,4) example it is (0.6, 0.8).
            IFeMatrix n = eex.Transpose();
            n.Multiply(1 / L);
            // B projects the four global displacements, ordered u1, v1, u2, v2, onto the bar axis:
            // row 0 gives the axial displacement of node 1 and row 1 that of node 2.
            IFeMatrix B = MatrixFactory.CreateDefaultMatrix(new double[,]
                {
                    {n[0, ex1], n[0, ex2],0,0 },
                    {0,0, n[0, ex1], n[0, ex2]}
                }
            );
            // B^T·Ke·B turns the 2x2 axial stiffness into a 4x4 global matrix whose entries are k
            // times products of direction cosines, e.g. k·0.36 at [0,0] in the example.
            return B.Transpose().Multiply(Ke).Multiply(B);
        }
        #endregion
        #region Beam elements
        /// <summary>
        /// Returns the 6x6 global stiffness of a two-node plane beam with dofs (u, v, θ) per node
        /// and sets fe to its global load vector for uniform loads eq = (px, py) acting along the
        /// local axes.
        /// </summary>
        public static IFeMatrix Beam2e(IFeMatrix ex, IFeMatrix ey, IFeMatrix ep, IFeMatrix eq, out IFeMatrix fe)
        {
            #region Definition of indecies
            int ex1 = 0;
            int ex2 = 1;
            int ey1 = 0;
            int ey2 = 1;
            int EA = 0;
            int EI = 1;
            int GA = 2;
            int qx = 0;
            int qy = 1;
            #endregion

            IFeMatrix eex = MatrixFactory.CreateDefaultMatrix(new double[,] { { ex[0, ex2] - ex[0, ex1] }, { ey[0, ey2] - ey[0, ey1] } });
            double L = Math.Sqrt(eex.Transpose().Multiply(eex).Determinant());
            // n is scaled instead of eex and holds the cosine and sine of the element angle, which
            // fill T below.
            IFeMatrix n = (IFeMatrix)eex.Clone();
            n.Multiply(1 / L);

            #region Set element variables
            double E = ep[0, EA];
            double A = ep[0, EI];
            double G = ep[0, GA];
            double px = eq[0, qx];
            double py = eq[0, qy];
            double L2 = Math.Pow(L, 2);
            double L3 = Math.Pow(L, 3);
            #endregion

            #region Establish element stiffness matrix (local coords) - ek
            // Local stiffness in dof order (u1, v1, θ1, u2, v2, θ2): the E·A/L terms couple only
            // the axial dofs, and the terms in L, L² and L³ form the bending block built from the
            // product E·G.
            IFeMatrix Ke = MatrixFactory.CreateDefaultMatrix(new double[,]
                {
                    { E*A/L, 0, 0, -E*A/L, 0, 0 },
                    { 0, 12*E*G/L3, 6*E*G/L2, 0, -12*E*G/L3, 6*E*G/L2 },
                    { 0, 6*E*G/L2, 4*E*G/L, 0, -6*E*G/L2, 2*E*G/L },
                    { -E*A/L, 0, 0, E*A/L, 0, 0 },
                    { 0, -12*E*G/L3, -6*E*G/L2, 0, 12*E*G/L3, -6*E*G/L2 },
                    { 0, 6*E*G/L2, 2*E*G/L, 0, -6*E*G/L2, 4*E*G/L },

                }
            );
            #endregion

            #region Establish load vector - fe
            // Consistent nodal loads. After scaling by L, each node gets px·L/2 axially and py·L/2
            // transversely, and the end moments are +py·L²/12 and −py·L²/12. With L = 2, px = 0
            // and py = 3 the vector is (0, 3, 1, 0, 3, -1).
            IFeMatrix f = MatrixFactory.CreateDefaultMatrix(new double[,] { { px / 2, py / 2, (py * L / 12), px / 2, py / 2, -py * L / 12 } });
            // Transposed into a 6x1 column so that it can be premultiplied by T^T.
            f = f.Transpose();
            f.Multiply(L);
            #endregion

            #region Define transformation matrix - T
            // T rotates global (x, y) components into the element axis using c = n[0] and s = n[1]
            // in each 2x2 translation block. An in-plane rotation leaves rotations unchanged,
            // hence the 1 at [2,2] and [5,5].
            double[,] T = new double[6, 6];
            T[0, 0] = n[ex1, 0];
            T[0, 1] = n[ex2, 0];
            T[1, 0] = -n[ex2, 0];
            T[1, 1] = n[ex1, 0];
            T[2, 2] = 1;
            T[3, 3] = n[ex1, 0];
            T[3, 4] = n[ex2, 0];
            T[4, 3] = -n[ex2, 0];
            T[4, 4] = n[ex1, 0];
            T[5, 5] = 1;
            IFeMatrix Trans = MatrixFactory.CreateDefaultMatrix(T);
            #endregion

            #region Compute element stiffness and load matrice. (Global coords)
            // T is orthogonal, so T^T·Ke·T expresses the local stiffness in global dofs, and the
            // same T^T maps the local load vector to global.
            IFeMatrix ek = Trans.Transpose().Multiply(Ke).Multiply(Trans);
            fe = Trans.Transpose().Multiply(f);
            #endregion

            return ek;
        }

        /// <summary>
        /// Evaluates a plane beam at ne evenly spaced points from its global element displacements
        /// ed (one row of six values) and uniform local loads eq. Returns an ne x 3 matrix and sets
        /// edi to ne x 2 displacements and eci to the ne x-coordinates.
        /// </summary>
        public static IFeMatrix Beam2s(IFeMatrix ex, IFeMatrix ey, IFeMatrix ep, IFeMatrix ed, IFeMatrix eq, int ne, out IFeMatrix edi, out IFeMatrix eci)
        {
            #region Definition of indecies
            int ex1 = 0;
            int ex2 = 1;
            int ey1 = 0;
            int ey2 = 1;
            int EA = 0;
            int EI = 1;
            int GA = 2;
            int qx = 0;
            int qy = 1;
            #endregion

            #region
            // S and R are the first ep entry multiplied by the second and by the third. They
            // divide the load terms of the axial and transverse polynomials below.
            double S = ep[ex1, EA] * ep[ex1, EI];
            double R = ep[ex1, EA] * ep[ex1, GA];
            IFeMatrix l = MatrixFactory.CreateDefaultMatrix(new double[,] { { ex[0, ex2] - ex[0, ex1] }, { ey[0, ey2] - ey[0, ey1] } });
            double L = Math.Sqrt(l.Transpose().Multiply(l).Determinant());
            double px = eq[0, qx];
            double py = eq[0, qy];
            double L2 = Math.Pow(L, 2);
            double L3 = Math.Pow(L, 3);
            double L4 = Math.Pow(L, 4);
            // Ch maps six polynomial constants to the local nodal values. Rows 0 to 2 evaluate at
            // x = 0 and rows 3 to 5 at x = L; the transverse row uses x³, x², x, 1 and the
            // rotation row its derivative 3x², 2x, 1.
            IFeMatrix Ch = MatrixFactory.CreateDefaultMatrix(new double[,]
                {
                    {                          0,                         0,                 0,             1,  0, 0},
                    {                          0,                         0,                 0,             0,  0, 1},
                    {                          0,                         0,                 0,             0,  1, 0},
                    {                         L,                         0,                 0,             1,  0, 0},
                    {                          0,       L3,            L2,                 0,  L,             1},
                    {                          0,         3*L2,              2*L,                 0,  1,             0}
                }
            );
            IFeMatrix n = l.Clone() as IFeMatrix;
            n.Multiply(1 / L);
            #endregion
            #region Definition of transformation matrix
            // Same rotation matrix as in Beam2e, used here to bring ed into local axes.
            double[,] T = new double[6,6];
            T[0, 0] = n[ex1, 0];
            T[0, 1] = n[ex2, 0];
            T[1, 0] = -n[ex2, 0];
            T[1, 1] = n[ex1, 0];
            T[2, 2] = 1;
            T[3, 3] = n[ex1, 0];
            T[3, 4] = n[ex2, 0];
            T[4, 3] = -n[ex2, 0];
            T[4, 4] = n[ex1, 0];
            T[5, 5] = 1;
            IFeMatrix Trans = MatrixFactory.CreateDefaultMatrix(T);
            #endregion
            #region Assembling global displacement vectore and evaluation vector
            // EI0ra holds the load-driven part of the nodal values at x = L. Subtracting it from
            // the local nodal displacements T·ed^T leaves what the load-free polynomial must
            // match.
            IFeMatrix EI0ra = MatrixFactory.CreateDefaultMatrix(new double[,] { { 0, 0, 0, -(px * L2) / (2 * S), (py * L4) / (24 * R), (py * L3) / (6 * R) } });
            EI0ra = EI0ra.Transpose();
            // Solving Ch·c = T·ed^T − EI0ra gives the six constants c: entries 0 and 3 describe
            // the axial field and entries 1, 2, 4 and 5 the transverse field.
            IFeMatrix EIr0a = Ch.Inverse().Multiply(
                              Trans.Multiply(ed.Transpose()).SubtractCreate(EI0ra)
                              );
            #endregion
            #region Definition of global displaement
            IFeMatrix eq0 = MatrixFactory.CreateDefaultMatrix(ne, 3); // q_x, q_y, q_z
            edi = MatrixFactory.CreateDefaultMatrix(ne, 2); // r_x, r_y 
            eci = MatrixFactory.CreateDefaultMatrix(ne, 1); // x
            for (int i = 0; i < ne; i++)
            {
                #region Calculation of evaluation-coordinate
                double x;
                // A single point is placed at mid-span, which also avoids dividing by ne − 1 = 0.
                // Otherwise the points include both ends, e.g. ne = 3 and L = 4 give x = 0, 2, 4.
                if (ne == 1)
                {
                    x = L / 2.0;
                }
                else
                {
                    x = (i) * L / (ne - 1);
                }

                double x2 = Math.Pow(x, 2);
                double x3 = Math.Pow(x, 3);
                double x4 = Math.Pow(x, 4);
                #endregion
                #region Calculation of second order spatial-derivative for displacments
                // v combines the axial constants with the px term, and r_z combines the cubic
                // transverse constants with the py term. The following lines build derivative
                // expressions from the same constants.
                double v = EIr0a[ex1, 0] * x
                  + EIr0a[3, 0] - px * x2 / (2 * S);
                double dvdx = EIr0a[ex1, 0] - x * px / S;
                double r_z = x3 * EIr0a[ex2, 0] + x2 * EIr0a[2, 0] + x * EIr0a[4, 0] + EIr0a[5, 0]
                     + py * x4 / (24 * R);
                double drzdx = 6 * x * EIr0a[ex2, 0]
                        + 2 * EIr0a[2, 0] + x2 * py / (2 * R);
                double d2rzdx2 = 6 * EIr0a[ex2, 0] + x * py / R;
                #endregion
                #region First order spatial-derivative
                // The returned columns scale those expressions by S or R, with dr_y_dx taking the
                // negative of R·d2rzdx2.
                double du_dx = S * dvdx;
                double dr_z_dx = R * drzdx;
                double dr_y_dx = -R * d2rzdx2;
                #endregion

                #region k-th row-entry
                // Row i of eq0, edi and eci all belong to the same point x, so the three outputs
                // can be read side by side.
                eq0[i, 0] = du_dx;
                eq0[i, 1] = dr_y_dx;
                eq0[i, 2] = dr_z_dx;

                edi[i, 0] = v;
                edi[i, 1] = r_z;
                eci[i, 0] = x;
                #endregion
            }

            #endregion
            return eq0;
        }
        #endregion
        #region Plane stress elements

        public static IFeMatrix Plants(IFeMatrix ex, IFeMatrix ey, IFeMatrix ep, IFeMatrix D, IFeMatrix ed, IFeMatrix es, IFeMatrix et)
        {
            #region Definition of indecies
            int ep1 = 0;
            int th = 1;
            int ndm = 2;
            int ndf = 3;
            #endregion
            if ((int)ep[ep1, 0] == 1)
            {
                if (D.ColumnCount > ndf)
                {
                    IFeMatrix Dinv = D.Inverse();
                    IFeMatrix Dm = MatrixFactory.CreateDefaultMatrix(new double[,]
                        {
                            { Dinv[0, 0],Dinv[0,1],Dinv[0,ndf]},
                            { Dinv[1, 0],Dinv[1,1],Dinv[1,ndf]},
                            { Dinv[ndf, 0],Dinv[ndf,1],Dinv[ndf,ndf]}
                        }
                    );
                }
                int ex0 = 0;
                IFeMatrix Xe = MatrixFactory.CreateDefaultMatrix(new double[,]
                    {
                        {1,ex[ex0,0], ey[ex0,0], 0,0,0},
                        {0,0,0,1,ex[ex0,0],ey[ex0,0]},
                        {1,ex[ex0,1], ey[ex0,1], 0,0,0},
                        {0,0,0,1,ex[ex0,1],ey[ex0,1]},
                        {1,ex[ex0,2], ey[ex0,2], 0,0,0},
                        {0,0,0,1,ex[ex0,2],ey[ex0,2]}
                    }
                );
                MatrixFactory.CreateDefaultMatrix(new double[,]
                    {
                        {0 ,1 ,0,0,0,0},
                        {0 ,0 ,0,0,0,1},
                        {0 ,0 ,1,0,1,0}
                    }
                ).Multiply(Xe.Inverse());

            }
            throw new NotImplementedException();
        }


        /// <summary>
        /// Builds the isotropic elastic matrix D from modulus E and Poisson's ratio v. ptype 1
        /// gives a 3x3 plane-stress matrix, 2 and 3 give a 4x4 matrix with the stress order x, y,
        /// z, xy, and 4 gives the full 6x6 three-dimensional matrix. Any other ptype throws.
        /// </summary>
        public static IFeMatrix Hooke(int ptype, double E, double v)
        {
            IFeMatrix D = null;
            switch (ptype)
            {
                case 1:
                    //2d-plane stress
                    double temp = E / (1 - Math.Pow(v, 2));
                    // With E = 200 and v = 0.25, temp = 213.33, which gives 213.33 on the
                    // diagonal, 53.33 off it and a shear term of 80.
                    D = MatrixFactory.CreateDefaultMatrix(new double[,]
                        {
                            {1*temp ,v*temp ,0}           ,
                            {         v*temp   ,1*temp      ,0},
                            {         0      ,0          ,temp*(1-v)/2 }

                        }
                    );
                    break;
                case 2:
                    //2d-plane strain
                    double temp2 = E / ((1 + v) * (1 - 2 * v));
                    // The last row and column hold the shear term, uncoupled from the three normal
                    // stresses. The plane element methods drop index 2 from this layout.
                    D = MatrixFactory.CreateDefaultMatrix(new double[,]
                        {
                            { temp2*(1-v), temp2*(v)  , temp2*(v),0},
                            { temp2*(v)  , temp2*(1-v), temp2*(v),0},
                            { temp2*(v)  , temp2*(v)  , temp2*(1-v),0},
                            { 0          , 0          , 0        , temp2*(1-2*v)/2}
                        }
                    );
                    break;
                case 3:
                    // As in case 2, v = 0.5 makes 1 − 2v zero, so the factor divides by zero and
                    // becomes infinite.
                    double temp3 = E / ((1 + v) * (1 - 2 * v));
                    D = MatrixFactory.CreateDefaultMatrix(new double[,]
                        {
                            { temp3*(1-v), temp3*(v)  , temp3*(v),0},
                            { temp3*(v)  , temp3*(1-v), temp3*(v),0},
                            { temp3*(v)  , temp3*(v)  , temp3*(1-v),0},
                            { 0          , 0          , 0        , temp3*(1-2*v)/2}
                        }
                    );
                    break;

                case 4:
                    //3d-isotopic elastisity
                    double temp4 = E / ((1 + v) * (1 - 2 * v));
                    // The three shear terms each equal temp4·(1 − 2v)/2, i.e. the shear modulus
                    // E/(2(1+v)).
                    D = MatrixFactory.CreateDefaultMatrix(new double[,]
                        {
                            {temp4*(1-v),temp4*v,temp4*v,0,0,0},
                            {temp4*v,temp4*(1-v),temp4*v,0,0,0},
                            {temp4*v,temp4*v,temp4*(1-v),0,0,0},
                            {0,0,0,temp4*0.5*(1-2*v),0,0},
                            {0,0,0,0,temp4*0.5*(1-2*v),0},
                            {0,0,0,0,0,temp4*0.5*(1-2*v)}
                        }
                    );
                    break;
                default:
                    throw new NotImplementedException(Res.forupdatemsg);
            }

            return D;
        }


        /// <summary>
        /// Four-node isoparametric quadrilateral. It sums B^T·D·B·detJ·w·t and N^T·q·detJ·w·t over
        /// ir × ir Gauss points, returns the 8x8 stiffness and sets fe to the 8x1 load for a
        /// uniform body load eq = (qx, qy). ep holds element type, thickness and ir in that order.
        /// </summary>
        public static IFeMatrix Plani4e(IFeMatrix ex, IFeMatrix ey, IFeMatrix ep, IFeMatrix D, IFeMatrix eq, out IFeMatrix fe)
        {
            #region Definition of indecies
            int ep1 = 0;
            int ep2 = 1;
            int ep3 = 2;
            int ep4 = 3;
            #endregion

            #region Set up element stiffness matrix and load-vector (default 8x8 matrix)
            IFeMatrix K = MatrixFactory.CreateDefaultMatrix(8, 8);
            fe = MatrixFactory.CreateDefaultMatrix(8, 1);
            #endregion

            #region Evaluation of local variables
            int elementType = (int)ep[0, ep1];
            double thickness = ep[0, ep2];
            int ir = (int)ep[0, ep3];
            // 1, 4 or 9 Gauss points for ir = 1, 2 or 3.
            int numberOfGPs = ir * ir;
            #endregion

            #region Evaluation of coords and weights for Gauss-points
            double xi, w;
            IFeMatrix xsi, wxsi;
            // Each xsi row is one point (ξ, η), and the matching wxsi row holds its two
            // one-dimensional weights. In every rule the weights sum to the area 4 of the
            // reference square: 2·2, four times 1·1, and (5/9 + 8/9 + 5/9)².
            if (ir == 1)
            {
                // 1x1 Gauss integration in local coordinate system
                xi = 0;
                w = 2;
                xsi = MatrixFactory.CreateDefaultMatrix(new double[,]
                {
                        { xi,xi}
                }
                );
                wxsi = MatrixFactory.CreateDefaultMatrix(new double[,]
                {
                        { w,w}
                }
                );
            }
            else if (ir == 2)
            {
                // 2x2 Gauss integration in local coordinate system

                xi = 0.577350269189626;
                w = 1;
                xsi = MatrixFactory.CreateDefaultMatrix(new double[,]
                {
                        {-xi,-xi },
                        { xi,-xi },
                        {-xi, xi },
                        { xi, xi }
                }
                );
                wxsi = MatrixFactory.CreateDefaultMatrix(new double[,]
                {
                        { w,w },
                        { w,w },
                        { w,w },
                        { w,w }
                }
                );
            }
            else if (ir == 3)
            {
                // 3x3 Gauss integration in local coordinate system
                double sq35 = 0.774596669241483;
                xi = sq35;
                double xi1 = 0.0;
                double w1 = 0.555555555555555;
                double w2 = 0.888888888888888;
                xsi = MatrixFactory.CreateDefaultMatrix(new double[,]
                {
                        { -xi,-xi },
                        { -xi1,-xi },
                        {  xi,-xi },
                        { -xi,xi1 },
                        { xi1,xi1 },
                        { xi ,xi1 },
                        {-xi ,xi  },
                        { xi1,xi  },
                        { xi ,xi  }
                }
                );
                wxsi = MatrixFactory.CreateDefaultMatrix(new double[,]
                {
                        { w1,w1 },
                        { w2,w1 },
                        { w1,w1 },
                        { w1,w2 },
                        { w2,w2 },
                        { w1,w2 },
                        { w1,w1 },
                        { w2,w1 },
                        { w1,w1 },
                }
                );
            }
            else
            {
                // Any other ir throws before integration starts.
                throw new NotImplementedException(Res.irnotimplmsg);
            }
            #endregion
            #region Definition of exi derivatives
            // eta is the combined weight of each point, e.g. 8/9·5/9 = 40/81 for the second point
            // of the 3x3 rule.
            IFeMatrix eta = ElementWiseMultiplication(wxsi.GetColumn(0), wxsi.GetColumn(1));
            IFeMatrix eta1 = xsi.GetColumn(0);
            IFeMatrix eta2 = xsi.GetColumn(1);
            int rows = numberOfGPs * 2;
            IFeMatrix diphi = MatrixFactory.CreateDefaultMatrix(xsi.RowCount, 4);
            // ove is a column of ones, so the four diphi columns are the bilinear shape functions
            // (1∓ξ)(1∓η)/4 at each point, for nodes ordered (−1,−1), (1,−1), (1,1), (−1,1).
            IFeMatrix ove = MatrixFactory.CreateOnes(eta1.RowCount, eta1.ColumnCount);
            diphi.SetColumn(0, ElementWiseMultiplication(ove.SubtractCreate(eta1), ove.SubtractCreate(eta2)));
            diphi.SetColumn(1, ElementWiseMultiplication(ove.AddCreate(eta1), ove.SubtractCreate(eta2)));
            diphi.SetColumn(2, ElementWiseMultiplication(ove.AddCreate(eta1), ove.AddCreate(eta2)));
            diphi.SetColumn(3, ElementWiseMultiplication(ove.SubtractCreate(eta1), ove.AddCreate(eta2)));
            diphi.Multiply(1.0 / 4.0);
            // dphi1k are ∂Nk/∂ξ and dphi2k are ∂Nk/∂η, each a column with one value per point.
            IFeMatrix dphi11 = ove.SubtractCreate(eta2);
            dphi11.Multiply(-0.25);
            IFeMatrix dphi12 = ove.SubtractCreate(eta2);
            dphi12.Multiply(0.25);
            IFeMatrix dphi13 = ove.AddCreate(eta2);
            dphi13.Multiply(0.25);
            IFeMatrix dphi14 = ove.AddCreate(eta2);
            dphi14.Multiply(-0.25);
            IFeMatrix dphi21 = ove.SubtractCreate(eta1);
            dphi21.Multiply(-0.25);
            IFeMatrix dphi22 = ove.AddCreate(eta1);
            dphi22.Multiply(-0.25);
            IFeMatrix dphi23 = ove.AddCreate(eta1);
            dphi23.Multiply(0.25);
            IFeMatrix dphi24 = ove.SubtractCreate(eta1);
            dphi24.Multiply(0.25);
            // dphi stacks two rows per point: row 2p holds ∂N/∂ξ and row 2p+1 holds ∂N/∂η for
            // point p, the layout the integration loop reads back.
            IFeMatrix dphi = MatrixFactory.CreateDefaultMatrix(rows, 4);

            int k = 0;
            for (int i = 0; i < rows; i += 2)
            {
                dphi[i, 0] = dphi11[k, 0];
                dphi[i, 1] = dphi12[k, 0];
                dphi[i, 2] = dphi13[k, 0];
                dphi[i, 3] = dphi14[k, 0];
                k += 1;
            }
            k = 0;
            for (int i = 1; i < rows + 1; i += 2)
            {
                dphi[i, 0] = dphi21[k, 0];
                dphi[i, 1] = dphi22[k, 0];
                dphi[i, 2] = dphi23[k, 0];
                dphi[i, 3] = dphi24[k, 0];
                k += 1;
            }

            // exy lists the four node coordinates, so Jacob = dphi·exy stacks one 2x2 Jacobian
            // [∂x/∂ξ ∂y/∂ξ; ∂x/∂η ∂y/∂η] per point in the same row pairs.
            IFeMatrix exy = MatrixFactory.CreateDefaultMatrix(4, 2);
            exy.SetColumn(0, ex.Transpose());
            exy.SetColumn(1, ey.Transpose());

            IFeMatrix Jacob = dphi.Multiply(exy);
            #endregion
            #region Computing element flexibility matrix and load vecotor
            // elementtype 1: plane stress
            if (elementType == 1)
            {
                IFeMatrix Dm;
                // A 4x4 D is reduced to plane stress in three steps. Inverting gives the
                // compliance, keeping indices 0, 1 and 3 imposes zero z stress, and inverting the
                // 3x3 block gives the plane-stress stiffness.
                if (D.ColumnCount > 3)
                {
                    IFeMatrix Dinv = D.Inverse();
                    Dm = MatrixFactory.CreateDefaultMatrix(3, 3);
                    int[] idx = new int[] { 0, 1, 3 };
                    for (int i = 0; i < idx.Length; i++)
                    {
                        for (k = 0; k < idx.Length; k++)
                        {
                            Dm[i, k] = Dinv[idx[i], idx[k]];
                        }
                    }
                    Dm = Dm.Inverse();
                }
                else
                {
                    Dm = D;
                }

                IFeMatrix B = MatrixFactory.CreateDefaultMatrix(numberOfGPs, Dm.RowCount);
                IFeMatrix jac = MatrixFactory.CreateDefaultMatrix(numberOfGPs, Dm.RowCount);

                // i counts points from 1, so rows 2i−2 and 2i−1 of Jacob and dphi belong to point
                // i, and j = i − 1 indexes diphi and eta.
                for (int i = 1; i <= numberOfGPs; i++)
                {
                    IFeMatrix Jt = MatrixFactory.CreateDefaultMatrix(2, 2);
                    Jt.SetSubMatrix(0, 0, Jacob.GetRow(2 * i - 1 - 1));
                    Jt.SetSubMatrix(1, 0, Jacob.GetRow(2 * i - 1));

                    // detJ scales the reference area to the real one. For a square with corners at
                    // ±1, J is the identity and detJ is 1.
                    double A = Jt.Determinant();
                    IFeMatrix Ji = Jt.Inverse();

                    IFeMatrix G = MatrixFactory.CreateDefaultMatrix(2, 4);
                    G.SetSubMatrix(0, 0, dphi.GetRow(2 * i - 1 - 1));
                    G.SetSubMatrix(1, 0, dphi.GetRow(2 * i - 1));
                    // J^-1 times the ξ/η derivatives gives ∂N/∂x in row 0 and ∂N/∂y in row 1.
                    IFeMatrix dOdi = Ji.Multiply(G);

                    // di is the 3x8 strain-displacement matrix for dofs (u1, v1, …, u4, v4), with
                    // rows for εx, εy and γxy.
                    IFeMatrix di = MatrixFactory.CreateDefaultMatrix(new double[,] {
                           { dOdi[0,0],0         , dOdi[0,1],0           ,dOdi[0,2],0           ,dOdi[0,3],0          },
                           { 0        ,dOdi[1,0] , 0        ,dOdi[1,1]   ,0        ,dOdi[1,2]   ,0        ,dOdi[1,3]},
                           {dOdi[1,0] ,dOdi[0,0] ,dOdi[1,1],dOdi[0,1]   ,dOdi[1,2],dOdi[0,2]   ,dOdi[1,3],dOdi[0,3]}

                    }
                    );
                    int j = i - 1;
                    // ds is the 2x8 shape function matrix that spreads the body load onto the
                    // nodal dofs.
                    IFeMatrix ds = MatrixFactory.CreateDefaultMatrix(new double[,] {
                           { diphi[j,0],0          ,diphi[j,1],0          ,diphi[j,2],0          ,diphi[j,3],0         },
                           { 0        ,diphi[j,0]  , 0        ,diphi[j,1]  ,0        ,diphi[j,2]  ,0        ,diphi[j,3]  }
                    }
                    );

                    // update element stiffness matrix
                    IFeMatrix stiffnesContrib = di.Transpose().Multiply(Dm).Multiply(di);
                    stiffnesContrib.Multiply(A * eta[j, 0] * thickness);

                    // update load vector
                    IFeMatrix forceContrib = ds.Transpose().Multiply(eq.Transpose());
                    // Both contributions share the weight detJ·w·t. For the 1x1 rule on that ±1
                    // square it is 4·t and every N is 1/4, so each node receives t·q, a quarter of
                    // the total 4·t·q.
                    forceContrib.Multiply(A * eta[j, 0]*thickness);

                    K.Add(stiffnesContrib);
                    fe.Add(forceContrib);
                }
            }
            //elmenttype 2: Plane strain
            else if (elementType == 2)
            {
                throw new NotImplementedException(Res.planestrainnotimplmsg);
            }
            else
            {
                throw new NotImplementedException(Res.optnnotimpl);
            }
            #endregion
            return K;
        }
        /// <summary>
        /// Constant-strain triangle. Returns the 6x6 stiffness t·A·B^T·D·B and sets fe to the 6x1
        /// load for a uniform body load eq, for type 1 (plane stress) or type 2 (plane strain);
        /// other types throw.
        /// </summary>
        public static IFeMatrix Plante(IFeMatrix ex, IFeMatrix ey, IFeMatrix ep, IFeMatrix D, IFeMatrix eq, out IFeMatrix fe)
        {
            #region Definition of indecies
            // ep1 to ep3 also index the three node columns of ex and ey and the qx and qy columns
            // of eq.
            int ep1 = 0;
            int ep2 = 1;
            int ep3 = 2;
            IFeMatrix K = null; // default return value
            #endregion

            #region Evaluation of local variables
            int elementType = (int)ep[0, ep1];
            double thickness = ep[0, ep2];
            double qx = eq[0, ep1];
            double qy = eq[0, ep2];
            #endregion

            #region Definition of exi derivatives
            // Xe maps the coefficients of u = a0 + a1x + a2y and v = a3 + a4x + a5y to the nodal
            // values (u1, v1, u2, v2, u3, v3), so Xe^-1 turns nodal displacements into
            // coefficients.
            IFeMatrix Xe = MatrixFactory.CreateDefaultMatrix(new double[,]
                            {
                            {1,ex[0,ep1], ey[0,ep1],0,0,0},
                            {0,0,0                 ,1, ex[0,ep1], ey[0,ep1]},
                            {1,ex[0,ep2], ey[0,ep2],0,0,0},
                            {0,0,0                 ,1, ex[0,ep2], ey[0,ep2]},
                            {1,ex[0,ep3], ey[0,ep3],0,0,0},
                            {0,0,0                 ,1, ex[0,ep3], ey[0,ep3]}
                            }
                            );
            IFeMatrix X = MatrixFactory.CreateDefaultMatrix(3, 3);
            X[0, 0] = 1;
            X[1, 0] = 1;
            X[2, 0] = 1;
            X.SetColumn(1, ex.Transpose());
            X.SetColumn(2, ey.Transpose());
            // Half the determinant of the [1 x y] matrix is the area, positive when the nodes run
            // counterclockwise. Nodes (0,0), (2,0), (0,2) give a determinant of 4 and A = 2.
            double A = 0.5 * X.Determinant(); // element area
            IFeMatrix Di;
            IFeMatrix Du;
            #endregion

            #region Computing element flexibility matrix and load vecotor
            switch (elementType) // element type , plane stress or plane strain?
            {
                case 1: // plane stress
                    // Di selects εx = a1, εy = a5 and γxy = a2 + a4; multiplied by Xe^-1 it
                    // becomes the constant B matrix.
                    Di = MatrixFactory.CreateDefaultMatrix(new double[,] {
                                { 0,1,0,0,0,0},
                                { 0,0,0,0,0,1},
                                { 0,0,1,0,1,0}
                    }
                    );
                    Di = Di.Multiply(Xe.Inverse());
                    // As in Plani4e, a 4x4 D is reduced to plane stress through its compliance, so
                    // that the z stress is zero.
                    if (D.ColumnCount > 3)
                    {
                        IFeMatrix Dp = MatrixFactory.CreateDefaultMatrix(D.ColumnCount, D.ColumnCount);
                        Dp = D.Inverse();
                        Du = MatrixFactory.CreateDefaultMatrix(new double[,] {
                                {Dp[0,0],Dp[0,1],Dp[0,3]},
                                {Dp[1,0],Dp[1,1],Dp[1,3]},
                                {Dp[3,0],Dp[3,1],Dp[3,3]}
                        }
                        ).Inverse();
                    }
                    else
                    {
                        Du = (IFeMatrix)D.Clone();
                    }
                    K = Di.Transpose().Multiply(Du).Multiply(Di);
                    K.Multiply(A * thickness);
                    // Each node receives one third of t·A·q in each direction. With t = 1, A = 2
                    // and qx = 3, every x entry is 2.
                    fe = MatrixFactory.CreateDefaultMatrix(new double[,] {
                    { qx,qy,qx,qy,qx,qy}
                    }
                    );
                    fe.Multiply(thickness * A / 3);
                    fe = fe.Transpose();
                    break;
                case 2: // plane strain
                    Di = MatrixFactory.CreateDefaultMatrix(new double[,] {
                                { 0,1,0,0,0,0},
                                { 0,0,0,0,0,1},
                                { 0,0,1,0,1,0}
                    }
                    );
                    Di = Di.Multiply(Xe.Inverse());
                    if (D.ColumnCount > 3)
                    {
                        // For plane strain the z strain is zero, so indices 0, 1 and 3 of the
                        // stiffness are kept directly without inversion.
                        Du = MatrixFactory.CreateDefaultMatrix(new double[,] {
                                {D[0,0],D[0,1],D[0,3]},
                                {D[1,0],D[1,1],D[1,3]},
                                {D[3,0],D[3,1],D[3,3]}
                        }
                        );
                    }
                    else
                    {
                        Du = (IFeMatrix)D.Clone();
                    }
                    K = Di.Transpose().Multiply(Du).Multiply(Di);
                    K.Multiply(A * thickness);
                    fe = MatrixFactory.CreateDefaultMatrix(new double[,] {
                    { qx,qy,qx,qy,qx,qy}
                    }
                    );
                    fe.Multiply(thickness * A / 3);
                    fe = fe.Transpose();
                    break;
                default:
                    throw new NotImplementedException(Res.optnnotimpl);
            }
            #endregion
            return K;
        }
        #endregion
        #region Helper methods
        /// <summary>
        /// Perfomrs matrix multiplication A*B, where A and B are of the same-type/size and the operation is performed element-wise.
        /// </summary>
        /// <param name="A">Matrix A</param>
        /// <param name="B">Matrix B of the same size/type as A</param>
        /// <returns>A feMarix of product AB</returns>
        /// <exception cref="ArgumentException">Thrown when A and B differ in both row and column count.</exception>
        public static IFeMatrix ElementWiseMultiplication(IFeMatrix A, IFeMatrix B)
        {
            if (A.ColumnCount != B.ColumnCount && A.RowCount != B.RowCount)
            {
                throw new ArgumentException(Res.mtsamesizeexcp);
            }
            // The result takes A's size, and each entry is A[i,j]·B[i,j]. B is read within A's
            // bounds.
            IFeMatrix AB = MatrixFactory.CreateDefaultMatrix(A.RowCount, A.ColumnCount);
            for (int i = 0; i < A.RowCount; i++)
            {
                for (int j = 0; j < A.ColumnCount; j++)
                {
                    AB[i, j] = A[i, j] * B[i, j];
                }
            }
            return AB;
        }
        #endregion
    }
}
