// Stand-in for the CAM add-in's API (CAMWORKSLib): it attaches to the add-in loaded in the running
// host stand-in and reads the CAM data that the part file keeps (PartFile.cs): machine, tool crib,
// stock, coordinate systems and toolpath, which its post processor turns into G-code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SolidWorks.Interop.sldworks;

namespace CAMWORKSLib
{
    public enum CWDocumentTypes_e { CWDocNone = 0, CWDocMachining = 1, CWDocCutCom = 2 }

    public enum CWMachineTypes_e { CWMachineTypeNone = 0, CWMill = 1, CWTurn = 2, CWMillTurn = 3, CWWireEDM = 4, CWUnknown2Machine = 5 }

    public enum CWMillMachineTypes_e { CW3Axis = 3, CW4AxisA = 4, CW5Axis = 5 }

    public enum CWMachineNoOfAxis { CW2Axis = 2, CW4Axis = 4 }

    public enum CWMillToolTypes_e { CWMillFlatEnd = 1, CWMillBallEnd = 2, CWMillBullEnd = 3 }

    /// <summary>The host's swLengthUnit_e values: 0 millimetres, 3 inches.</summary>
    public enum CWLengthUnits_e { CWLengthUnitMM = 0, CWLengthUnitInch = 3 }

    public interface ICWApp4
    {
        string GetBuildDate();
        ICWDoc IGetActiveDoc();
    }

    public interface ICWDoc
    {
        CWDocumentTypes_e DocType { get; }
        object IGetMachine();
        ICWStock IGetStock();
        ICWTransform IGetCoordinateSystemTransform(string name);
        bool PostProcess(string outputFile);
    }

    public interface ICWMachine
    {
        int MachType { get; }
        ICWToolCrib IGetToolCrib();
    }

    public interface ICWMillMachine : ICWMachine
    {
        int IndexType { get; }
    }

    public interface ICWTurnMachine : ICWMachine
    {
        CWMachineNoOfAxis IndexType { get; }
    }

    public interface ICWToolCrib
    {
        int GetToolCount();
        object IGetToolAt(int index);
    }

    public interface ICWMillTool
    {
        int ToolNumber { get; }
        int MillToolType { get; }
        double Diameter { get; }
        double CornerRadius { get; }
        double OverallLength { get; }
        double FluteLength { get; }
    }

    public interface ICWStock
    {
        void GetBoundingBox(out ICWPosition minPoint, out ICWPosition maxPoint);
    }

    public interface ICWVector
    {
        void GetCoordinates(out double x, out double y, out double z);
    }

    public interface ICWPosition
    {
        void GetCoordinates(out double x, out double y, out double z);
        void SetCoordinates(double x, double y, double z);
    }

    public interface ICWTransform
    {
        void GetData(out object xAxis, out object yAxis, out object zAxis, out object origin, out double scale, out bool useOrigin);
    }

    public class CWAppClass : ICWApp4
    {
        private readonly SldWorks host;

        /// <summary>Attaches to the add-in of the running host; throws, as COM does, when the host runs without it.</summary>
        public CWAppClass()
        {
            host = SldWorks.Running;
            if (host == null || !host.CamAddInLoaded)
                throw new COMException("Class not registered", unchecked((int)0x80040154));
        }

        public string GetBuildDate()
        {
            return host.CamBuildDate;
        }

        public ICWDoc IGetActiveDoc()
        {
            ModelDoc2 doc = host.IActiveDoc2;
            return doc == null ? null : new CWDoc(doc.Part);
        }
    }

    internal sealed class CWDoc : ICWDoc
    {
        private readonly PartFile part;

        public CWDoc(PartFile part)
        {
            this.part = part;
        }

        public CWDocumentTypes_e DocType
        {
            get { return part.First("machine") == null ? CWDocumentTypes_e.CWDocNone : CWDocumentTypes_e.CWDocMachining; }
        }

        public object IGetMachine()
        {
            string[] machine = part.First("machine");
            if (machine == null)
                return null;
            ICWToolCrib crib = new CWToolCrib(part.Of("tool").Select(r => new CWMillTool(r)).ToList());
            return new CWMachine(machine[1] == "turn" ? CWMachineTypes_e.CWTurn : CWMachineTypes_e.CWMill, int.Parse(machine[2]), crib);
        }

        public ICWStock IGetStock()
        {
            string[] stock = part.First("stock");
            return stock == null ? null : new CWStock(PartFile.Numbers(stock, 1, 6));
        }

        /// <summary>The transform from the model's frame into the named coordinate system's; null where the part has none.</summary>
        public ICWTransform IGetCoordinateSystemTransform(string name)
        {
            Func<double[], double[]> toFrame = part.ToFrame(name);
            return toFrame == null ? null : new CWTransform(toFrame);
        }

        /// <summary>The post processor: the toolpath as G-code, a tool change for each toolpath, G0 for rapids and G1 for feeds.</summary>
        public bool PostProcess(string outputFile)
        {
            if (part.First("toolpath") == null)
                return false;
            using (StreamWriter nc = new StreamWriter(outputFile))
            {
                nc.WriteLine("%");
                nc.WriteLine(part.First("units")[1] == "inch" ? "G20 G90 G17" : "G21 G90 G17");
                foreach (string[] r in part.Records)
                {
                    if (r[0] == "toolpath")
                        nc.WriteLine("T" + r[1] + " M06");
                    else if (r[0] == "rapid" || r[0] == "feed")
                        nc.WriteLine((r[0] == "rapid" ? "G0" : "G1") + " X" + r[1] + " Y" + r[2] + " Z" + r[3]);
                }
                nc.WriteLine("M30");
                nc.WriteLine("%");
            }
            return true;
        }
    }

    /// <summary>A mill or a turn machine, by its type; its axes are its index type.</summary>
    internal sealed class CWMachine : ICWMillMachine, ICWTurnMachine
    {
        private readonly ICWToolCrib crib;
        private readonly int axes;

        public CWMachine(CWMachineTypes_e machType, int axes, ICWToolCrib crib)
        {
            MachType = (int)machType;
            this.axes = axes;
            this.crib = crib;
        }

        public int MachType { get; private set; }
        int ICWMillMachine.IndexType { get { return axes; } }
        CWMachineNoOfAxis ICWTurnMachine.IndexType { get { return (CWMachineNoOfAxis)axes; } }
        public ICWToolCrib IGetToolCrib() { return crib; }
    }

    internal sealed class CWToolCrib : ICWToolCrib
    {
        private readonly List<CWMillTool> tools;

        public CWToolCrib(List<CWMillTool> tools)
        {
            this.tools = tools;
        }

        public int GetToolCount() { return tools.Count; }
        public object IGetToolAt(int index) { return tools[index]; }
    }

    internal sealed class CWMillTool : ICWMillTool
    {
        private static readonly string[] Types = { "", "flat", "ball", "bull" };
        private readonly double[] size;

        public CWMillTool(string[] record)
        {
            ToolNumber = int.Parse(record[1]);
            MillToolType = Array.IndexOf(Types, record[2]);
            size = PartFile.Numbers(record, 3, 4);
        }

        public int ToolNumber { get; private set; }
        public int MillToolType { get; private set; }
        public double Diameter { get { return size[0]; } }
        public double CornerRadius { get { return size[1]; } }
        public double OverallLength { get { return size[2]; } }
        public double FluteLength { get { return size[3]; } }
    }

    internal sealed class CWStock : ICWStock
    {
        private readonly double[] box;

        public CWStock(double[] box)
        {
            this.box = box;
        }

        public void GetBoundingBox(out ICWPosition minPoint, out ICWPosition maxPoint)
        {
            minPoint = new CWPoint(box[0], box[1], box[2]);
            maxPoint = new CWPoint(box[3], box[4], box[5]);
        }
    }

    internal sealed class CWTransform : ICWTransform
    {
        private readonly Func<double[], double[]> toFrame;

        public CWTransform(Func<double[], double[]> toFrame)
        {
            this.toFrame = toFrame;
        }

        /// <summary>The axes are the images of the model's unit axes, the origin the image of its origin.</summary>
        public void GetData(out object xAxis, out object yAxis, out object zAxis, out object origin, out double scale, out bool useOrigin)
        {
            double[] o = toFrame(new double[3]);
            Func<double[], object> axis = unit => { double[] p = toFrame(unit); return new CWPoint(p[0] - o[0], p[1] - o[1], p[2] - o[2]); };
            xAxis = axis(new double[] { 1, 0, 0 });
            yAxis = axis(new double[] { 0, 1, 0 });
            zAxis = axis(new double[] { 0, 0, 1 });
            origin = new CWPoint(o[0], o[1], o[2]);
            scale = 1;
            useOrigin = true;
        }
    }

    internal sealed class CWPoint : ICWPosition, ICWVector
    {
        private double x, y, z;

        public CWPoint(double x, double y, double z)
        {
            SetCoordinates(x, y, z);
        }

        public void GetCoordinates(out double ox, out double oy, out double oz)
        {
            ox = x;
            oy = y;
            oz = z;
        }

        public void SetCoordinates(double nx, double ny, double nz)
        {
            x = nx;
            y = ny;
            z = nz;
        }
    }
}
