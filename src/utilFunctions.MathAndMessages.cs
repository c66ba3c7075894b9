using System;
using System.Windows.Forms;

using System.Reflection;
using SolidWorks.Interop.sldworks;
using CAMWORKSLib;
using System.IO;
using vericut.csproj;



namespace vericut.csproj
{
    partial class utilFunctions
    {
        #region Math Functions

        /// <summary>
        /// rotMatrix is a 3x3 in row order; element 3 near plus or minus 1 marks gimbal lock, where
        /// bank is fixed at 0 and heading alone carries the rotation.
        /// </summary>
        public static void getEulerAngle(double[] rotMatrix, out double heading, out double attitude, out double bank)
        {
            // Degrees per radian: 180/pi is about 57.2957795.
            double rad2deg = 57.2957795;
            if (rotMatrix[3] > 0.998f)
            {
                heading = Math.Atan2(rotMatrix[2], rotMatrix[8]) * rad2deg;
                attitude = (Math.PI / 2) * rad2deg;
                bank = 0;
            }
            else if (rotMatrix[3] < -0.998f)
            {
                heading = Math.Atan2(rotMatrix[2], rotMatrix[8]) * rad2deg;
                attitude = (-Math.PI / 2) * rad2deg;
                bank = 0;
            }
            else
            {
                heading = Math.Atan2(-1 * rotMatrix[6], rotMatrix[0]) * rad2deg;
                bank = Math.Atan2(-1 * rotMatrix[5], rotMatrix[4]) * rad2deg;
                // In the general branch heading and attitude are swapped after computing, so the
                // outputs differ in order from the locked branches.
                attitude = Math.Asin(rotMatrix[3]) * rad2deg;
                double temp = heading;
                heading = attitude;
                attitude = temp;
            }
        }

        /// <summary>
        /// Converts a 4x4 matrix to yaw, pitch and roll in degrees, first reflecting the Z axis
        /// when the determinant is negative.
        /// </summary>
        public static void getEulerFromMatrix(double[,] iMatrix, out double oYaw, out double oPitch, out double oRoll)
        {
            //We do need to make the matrix right handed system.
            //In right hand system as we look down the x-axis the Y will come towards and Z will go down
            double[,] thisMatrix = new double[4, 4];

            // Full 4x4 determinant; a negative value means the axes form a left-handed frame.
            double dDeterminant = iMatrix[0, 3] * iMatrix[1, 2] * iMatrix[2, 1] * iMatrix[3, 0] -
                            iMatrix[0, 2] * iMatrix[1, 3] * iMatrix[2, 1] * iMatrix[3, 0] -
                            iMatrix[0, 3] * iMatrix[1, 1] * iMatrix[2, 2] * iMatrix[3, 0] +
                            iMatrix[0, 1] * iMatrix[1, 3] * iMatrix[2, 2] * iMatrix[3, 0] +
                            iMatrix[0, 2] * iMatrix[1, 1] * iMatrix[2, 3] * iMatrix[3, 0] -
                            iMatrix[0, 1] * iMatrix[1, 2] * iMatrix[2, 3] * iMatrix[3, 0] -
                            iMatrix[0, 3] * iMatrix[1, 2] * iMatrix[2, 0] * iMatrix[3, 1] +
                            iMatrix[0, 2] * iMatrix[1, 3] * iMatrix[2, 0] * iMatrix[3, 1] +
                            iMatrix[0, 3] * iMatrix[1, 0] * iMatrix[2, 2] * iMatrix[3, 1] -
                            iMatrix[0, 0] * iMatrix[1, 3] * iMatrix[2, 2] * iMatrix[3, 1] -
                            iMatrix[0, 2] * iMatrix[1, 0] * iMatrix[2, 3] * iMatrix[3, 1] +
                            iMatrix[0, 0] * iMatrix[1, 2] * iMatrix[2, 3] * iMatrix[3, 1] +
                            iMatrix[0, 3] * iMatrix[1, 1] * iMatrix[2, 0] * iMatrix[3, 2] -
                            iMatrix[0, 1] * iMatrix[1, 3] * iMatrix[2, 0] * iMatrix[3, 2] -
                            iMatrix[0, 3] * iMatrix[1, 0] * iMatrix[2, 1] * iMatrix[3, 2] +
                            iMatrix[0, 0] * iMatrix[1, 3] * iMatrix[2, 1] * iMatrix[3, 2] +
                            iMatrix[0, 1] * iMatrix[1, 0] * iMatrix[2, 3] * iMatrix[3, 2] -
                            iMatrix[0, 0] * iMatrix[1, 1] * iMatrix[2, 3] * iMatrix[3, 2] -
                            iMatrix[0, 2] * iMatrix[1, 1] * iMatrix[2, 0] * iMatrix[3, 3] +
                            iMatrix[0, 1] * iMatrix[1, 2] * iMatrix[2, 0] * iMatrix[3, 3] +
                            iMatrix[0, 2] * iMatrix[1, 0] * iMatrix[2, 1] * iMatrix[3, 3] -
                            iMatrix[0, 0] * iMatrix[1, 2] * iMatrix[2, 1] * iMatrix[3, 3] -
                            iMatrix[0, 1] * iMatrix[1, 0] * iMatrix[2, 2] * iMatrix[3, 3] +
                            iMatrix[0, 0] * iMatrix[1, 1] * iMatrix[2, 2] * iMatrix[3, 3];

            if (dDeterminant < 0.0)         //This matrix is left handed system.
            {
                // we are going to convert this to right handed system.
                double[,] reflectionMatrix = new double[4, 4];
                reflectionMatrix[0, 0] = 1;
                reflectionMatrix[1, 1] = 1;
                // Flipping Z alone turns the determinant sign positive; row 3 of the reflection
                // stays zero, so the translation column is dropped.
                reflectionMatrix[2, 2] = -1;	        /* reflection in yz plane */

                for (int i = 0; i < 4; i++)         //Post-multiply input matrix with the conversion matrix
                    for (int j = 0; j < 4; j++)
                    {
                        double sum = 0.0;
                        for (int k = 0; k < 4; k++)
                            sum = sum + iMatrix[i, k] * reflectionMatrix[k, j];
                        thisMatrix[i, j] = sum;
                    }
            }
            else
            {
                for (int i = 0; i < 4; i++)
                    for (int j = 0; j < 4; j++)
                    {
                        thisMatrix[i, j] = iMatrix[i, j];
                    }
            }

            int yp, xp, zp;
            int i_sign, i_frame;

            //Get all the coordinates right.
            i_sign = 0;     //0 for standard angles
            //1 for -ve angles order.

            i_frame = 0;    //0 for rotating frame (standard)
            //1 for fixed frame.

            xp = 0; yp = 1; zp = 2;     // machine condition

            // general case: rotation from [0 ,pi ]* radian about and x,y and z axis
            //calculate Yaw
            double sq = Math.Sqrt(thisMatrix[xp, xp] * thisMatrix[xp, xp] + thisMatrix[yp, xp] * thisMatrix[yp, xp]);

            // sq is zero only when the X column has no X or Y part, i.e. yaw is plus or minus 90
            // degrees, where roll cannot be separated and is set to 0.
            if (sq > 0)
            {
                oPitch = Math.Atan2(thisMatrix[zp, yp], thisMatrix[zp, zp]);
                oYaw = System.Math.Atan2(-thisMatrix[zp, xp], sq);
                oRoll = System.Math.Atan2(thisMatrix[yp, xp], thisMatrix[xp, xp]);
            }
            else
            {
                oPitch = System.Math.Atan2(-thisMatrix[yp, zp], thisMatrix[yp, yp]);
                oYaw = System.Math.Atan2(-thisMatrix[zp, xp], sq);
                oRoll = 0;
            }


            if (i_sign == 1)	/* use minus angle as defualt */
            {
                oPitch = -oPitch;
                oYaw = -oYaw;
                oRoll = -oRoll;
            }

            if (i_frame == 1) /*    Vericut use fixed frame for euler angle */
            {
                /* swap x and z so that the angle converted is consistent with the input matrix */
                double dTempPitch;
                dTempPitch = oPitch;
                oPitch = oRoll;
                oRoll = dTempPitch;
            }

            double rad2deg = 57.2957795;
            oYaw = oYaw * rad2deg;
            oPitch = oPitch * rad2deg;
            oRoll = oRoll * rad2deg;
        }

        /// <summary>
        /// Rotates the point in place by the transform's axis vectors; origin and scale are read
        /// but not applied.
        /// </summary>
        public static void transform(ref ICWPosition point, ICWTransform xform)
        {
            object xAxisD, yAxisD, zAxisD, originD;
            double scaleD;
            bool useOriginD;
            xform.GetData(out xAxisD, out yAxisD, out zAxisD, out originD, out scaleD, out useOriginD);

            ICWVector x_axis = (ICWVector)xAxisD;
            ICWVector y_axis = (ICWVector)yAxisD;
            ICWVector z_axis = (ICWVector)zAxisD;
            double[] xform_mat = new double[9];

            x_axis.GetCoordinates(out xform_mat[0], out xform_mat[1], out xform_mat[2]);
            y_axis.GetCoordinates(out xform_mat[3], out xform_mat[4], out xform_mat[5]);
            z_axis.GetCoordinates(out xform_mat[6], out xform_mat[7], out xform_mat[8]);

            double dx, dy, dz;
            point.GetCoordinates(out dx, out dy, out dz);

            //Transform point to the new coordinate system defined by transform
            double t_x = dx * xform_mat[0] + dy * xform_mat[3] + dz * xform_mat[6];   //tempx = vect.x * m_matrix[0] + vect.y * m_matrix[3] + vect.z * m_matrix[6];
            double t_y = dx * xform_mat[1] + dy * xform_mat[4] + dz * xform_mat[7];   //tempy = vect.x * m_matrix[1] + vect.y * m_matrix[4] + vect.z * m_matrix[7];
            double t_z = dx * xform_mat[2] + dy * xform_mat[5] + dz * xform_mat[8];   //tempz = vect.x * m_matrix[2] + vect.y * m_matrix[5] + vect.z * m_matrix[8];
            point.SetCoordinates(t_x, t_y, t_z);
                                                                                    
        }

        /// <summary>
        /// Sets only the diagonal; callers must pass a freshly allocated zero matrix.
        /// </summary>
        public static void MakeIdentityMatrix(double[,] transMatrix)
        {
            //Make it Identity
            transMatrix[0, 0] = 1.0;
            transMatrix[1, 1] = 1.0;
            transMatrix[2, 2] = 1.0;
            transMatrix[3, 3] = 1.0;
        }

        /// <summary>
        /// Row-vector convention: outMatrix = inMatrix1 times inMatrix2, with translation held in
        /// row 3; outMatrix must not alias either input.
        /// </summary>
        public static void Multiply4x4Matrix(double[,] outMatrix, double[,] inMatrix1, double[,] inMatrix2)
        {
            double sum = 0.0;

            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    sum = 0.0;
                    for (int k = 0; k < 4; k++)
                        sum = sum + inMatrix1[i, k] * inMatrix2[k, j];
                    outMatrix[i, j] = sum;
                }
        }

        /// <summary>
        /// Rotates about the Z axis through the point: translate the point to the origin, rotate by
        /// dAngle radians, then translate back.
        /// </summary>
        public static void GetTransformedLocation(ref ICWPosition point, double dAngle, double[] dVal)
        {
            double sinA, cosA;
            double[,] rotateMat = new double[4, 4];
            double[,] transTomachineLocalMat = new double[4, 4];
            double[,] transToWorldMat = new double[4, 4];
            MakeIdentityMatrix(transTomachineLocalMat);

            //get the x and y position of the macro from the reference
            double xm, ym, zm;
            point.GetCoordinates(out xm, out ym, out zm);
            transTomachineLocalMat[3, 0] = -xm;
            transTomachineLocalMat[3, 1] = -ym;
            transTomachineLocalMat[3, 2] = -zm;

            /*      | cos sin |
               |-sin cos |
            */
            MakeIdentityMatrix(rotateMat);
            sinA = 0.0; cosA = 0.0;
            cosA = Math.Cos(dAngle);
            sinA = Math.Sin(dAngle);

            //fill the required spaces for transformation
            //in the Transformation Matrix
            rotateMat[0, 0] = cosA;
            rotateMat[0, 1] = -sinA;
            rotateMat[1, 0] = sinA;
            rotateMat[1, 1] = cosA;

            //Now multiply both the translated and rotation matrix
            double[,] transformMat_1 = new double[4, 4];
            Multiply4x4Matrix(transformMat_1, transTomachineLocalMat, rotateMat);

            // The same matrix is reused for the return translation, so these lines must stay after
            // the first multiply.
            transTomachineLocalMat[3, 0] = xm;
            transTomachineLocalMat[3, 1] = ym;
            transTomachineLocalMat[3, 2] = zm;

            //take back to the world
            double[,] transformMat = new double[4, 4];
            Multiply4x4Matrix(transformMat, transformMat_1, transTomachineLocalMat);

            // dVal holds the outputs in y, x, z order, with x and y as differences from the point
            // rather than absolute positions.
            dVal[1] = xm - transformMat[3, 0];
            dVal[0] = ym - transformMat[3, 1];
            dVal[2] = transformMat[3, 2];
        }
        # endregion Math Functions

        #region UTIL Functions
        #region Build date function

        /// <summary>
        /// Returns the build date as "dd-MMM-yyyy" from the assembly version; this is correct only
        /// when the build number counts days since 1 Jan 2000.
        /// </summary>
        public static string GetBuildDate()
        {
             // The version is the date of the latest compilation. The compiler increments ("Build") for
            // each day since 2000 and "Revision" is an increment of the seconds since midnight / 2.
            DateTime LastCompileDate = new DateTime(2000, 1, 1);
            Version v = Assembly.GetExecutingAssembly().GetName().Version;
            LastCompileDate = LastCompileDate.AddDays(v.Build);
            string strDate = string.Format("{0:dd-MMM-yyyy}", LastCompileDate);
            return strDate;
        }

        #endregion Build Date function

        #region Messages Box display

        private static void ShowMessage(string strMessage, MessageBoxIcon MBIcon)
        {
            MessageBox.Show(strMessage, "Vericut to CAMWorks Interface", MessageBoxButtons.OK, MBIcon);
        }

        public static void ShowError(string strMessage)
        {
            // Every error is prefixed "Error: " and shown under the shared caption with only an OK
            // button.
            ShowMessage("Error: " + strMessage, MessageBoxIcon.Error);
        }
        #endregion Messages Box display



        //This funcation takes a path to TMPL and VE filePath. It verifies the directory exists, which indicates the file path is right
        //and check the existence of the file as well. We will use this function for checking the TMPL and VE paths to avoid invalid assumtion.
        public static bool VerifyVericutFiles(string ap_filePath)
        {
            // FileInfo throws on an empty or malformed path instead of returning false.
            FileInfo toCheck = new FileInfo(ap_filePath);
            if (toCheck.DirectoryName == null)
            {
                return false;
            }
            if (!File.Exists(ap_filePath))
            {
                return false;
            }
            return true;
        }
        #endregion
    
    }

}
