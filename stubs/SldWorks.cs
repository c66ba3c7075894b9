// Stand-in for the CAD host's API (SolidWorks.Interop.sldworks and one swconst enum): an application
// with at most one open document, a part file in the stand-in's text format (PartFile.cs). Only the
// members that the macro calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolidWorks.Interop.swconst;

namespace SolidWorks.Interop.swconst
{
    public enum swUserPreferenceStringValue_e
    {
        swFileSaveAsCoordinateSystem = 1
    }
}

namespace SolidWorks.Interop.sldworks
{
    public class SldWorks
    {
        /// <summary>The host that runs now, which the CAM add-in attaches to.</summary>
        internal static SldWorks Running;

        internal readonly bool CamAddInLoaded;
        internal readonly string CamBuildDate;
        internal string StlCoordinateSystem = "";
        private ModelDoc2 activeDoc;

        internal SldWorks(bool camAddInLoaded, string camBuildDate)
        {
            CamAddInLoaded = camAddInLoaded;
            CamBuildDate = camBuildDate;
            Running = this;
        }

        internal void OpenPart(string path)
        {
            activeDoc = new ModelDoc2(this, path);
        }

        public int GetDocumentCount()
        {
            return activeDoc == null ? 0 : 1;
        }

        public ModelDoc2 IActiveDoc2
        {
            get { return activeDoc; }
        }

        public bool SetUserPreferenceStringValue(int userPreference, string value)
        {
            if (userPreference != (int)swUserPreferenceStringValue_e.swFileSaveAsCoordinateSystem)
                return false;
            StlCoordinateSystem = value;
            return true;
        }
    }

    public class ModelDoc2
    {
        private readonly SldWorks app;
        private readonly string path;
        internal readonly PartFile Part;
        internal readonly List<string> SelectedBodies = new List<string>();

        internal ModelDoc2(SldWorks app, string path)
        {
            this.app = app;
            this.path = path;
            Part = new PartFile(path);
        }

        public string GetPathName()
        {
            return path;
        }

        /// <summary>swLengthUnit_e: 0 millimetres, 3 inches.</summary>
        public int LengthUnit
        {
            get { return Part.First("units")[1] == "inch" ? 3 : 0; }
        }

        public ModelDocExtension Extension
        {
            get { return new ModelDocExtension(this); }
        }

        public FeatureManager FeatureManager
        {
            get { return new FeatureManager(Part); }
        }

        /// <summary>
        /// Saves as STL, the one format of the stand-in: the selected bodies, else the body "part", in
        /// the frame of the coordinate system set for STL output where the part has it. 0 when saved.
        /// </summary>
        public int SaveAs3(string newName, int saveAsVersion, int options)
        {
            try
            {
                Part.WriteStl(newName, SelectedBodies.Count > 0 ? SelectedBodies : new List<string> { "part" }, Part.ToFrame(app.StlCoordinateSystem));
                return 0;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return 1;
            }
        }

        public void ClearSelection2(bool all)
        {
            SelectedBodies.Clear();
        }
    }

    public class ModelDocExtension
    {
        private readonly ModelDoc2 doc;

        internal ModelDocExtension(ModelDoc2 doc)
        {
            this.doc = doc;
        }

        public MathTransform GetCoordinateSystemTransformByName(string name)
        {
            Func<double[], double[]> toFrame = doc.Part.ToFrame(name);
            return toFrame == null ? null : new MathTransform(toFrame);
        }

        /// <summary>Selects a body by its feature's name; the other arguments are the host's and unused here.</summary>
        public bool SelectByID2(string name, string type, double x, double y, double z, bool append, int mark, object callout, int selectOption)
        {
            if (type != "BODYFEATURE" || !doc.Part.Of("box").Any(r => r[1] == name))
                return false;
            if (!append)
                doc.SelectedBodies.Clear();
            doc.SelectedBodies.Add(name);
            return true;
        }
    }

    /// <summary>A coordinate system's placement: the rows of the rotation are its axes, the origin its origin, in the model's frame.</summary>
    public class MathTransform
    {
        private readonly double[] rotation = new double[9];
        private readonly double[] origin = new double[3];

        internal MathTransform(Func<double[], double[]> toFrame)
        {
            // toFrame maps model points into the frame, so the frame's axes are the columns of its rotation
            double[] zero = toFrame(new double[3]);
            for (int j = 0; j < 3; j++)
            {
                double[] unit = new double[3];
                unit[j] = 1;
                double[] image = toFrame(unit);
                for (int i = 0; i < 3; i++)
                    rotation[i * 3 + j] = image[i] - zero[i];
            }
            for (int i = 0; i < 3; i++)
                origin[i] = -(rotation[i] * zero[0] + rotation[3 + i] * zero[1] + rotation[6 + i] * zero[2]);
        }

        public void GetData(ref object rotMat, ref object originVector, ref object scale, ref object numRows, ref double determinant)
        {
            double[] r = rotation;
            rotMat = r.Clone();
            originVector = origin.Clone();
            scale = 1.0;
            numRows = 3;
            determinant = r[0] * (r[4] * r[8] - r[5] * r[7]) - r[1] * (r[3] * r[8] - r[5] * r[6]) + r[2] * (r[3] * r[7] - r[4] * r[6]);
        }
    }

    public class FeatureManager
    {
        private readonly PartFile part;

        internal FeatureManager(PartFile part)
        {
            this.part = part;
        }

        public int GetFeatureCount(bool topLevelOnly)
        {
            return part.Of("feature").Count();
        }

        public object GetFeatures(bool topLevelOnly)
        {
            return part.Of("feature").Select(r => (object)new Feature(r[1], r[2])).ToArray();
        }
    }

    public class Feature
    {
        private readonly string typeName;

        internal Feature(string typeName, string name)
        {
            this.typeName = typeName;
            Name = name;
        }

        public string Name { get; set; }

        public string GetTypeName()
        {
            return typeName;
        }
    }
}
