// A stand-in for the Grasshopper API, not Grasshopper: a component registers its inputs and
// outputs when it is made, and the host solves it once per Solve call.
using System;
using System.Collections.Generic;
using System.Drawing;
using GH_IO.Serialization;

namespace Grasshopper.Kernel
{
    public abstract class GH_Component
    {
        private readonly List<(GH_RuntimeMessageLevel Level, string Text)> _messages = new List<(GH_RuntimeMessageLevel, string)>();

        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
            RegisterInputParams(new GH_InputParamManager(Inputs));
            RegisterOutputParams(new GH_OutputParamManager(Outputs));
        }

        public string Name { get; }
        public string NickName { get; }
        public string Description { get; }
        public string Category { get; }
        public string SubCategory { get; }
        public List<GH_Param> Inputs { get; } = new List<GH_Param>();
        public List<GH_Param> Outputs { get; } = new List<GH_Param>();
        public IReadOnlyList<(GH_RuntimeMessageLevel Level, string Text)> RuntimeMessages => _messages;

        public virtual GH_Exposure Exposure => GH_Exposure.primary;
        protected virtual Bitmap Icon => null;
        public abstract Guid ComponentGuid { get; }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);

        /// <summary>
        /// Empties the outputs and messages, then runs SolveInstance once.
        /// </summary>
        public void Solve()
        {
            foreach (var output in Outputs) output.Data.Clear();
            _messages.Clear();
            // SolveInstance runs exactly once here, whatever the inputs hold, unlike Grasshopper,
            // which calls it once per iteration over the input data.
            SolveInstance(new GH_DataAccess(this));
        }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) => _messages.Add((level, text));

        /// <summary>
        /// In this stub Write stores nothing and returns true, whereas Grasshopper's base
        /// implementation writes the component's own data into the archive.
        /// </summary>
        public virtual bool Write(GH_IWriter writer) => true;

        /// <summary>
        /// Read likewise ignores the archive here, unlike Grasshopper's base, which reads that
        /// stored data back.
        /// </summary>
        public virtual bool Read(GH_IReader reader) => true;

        public class GH_InputParamManager
        {
            private readonly List<GH_Param> _params;

            internal GH_InputParamManager(List<GH_Param> inputs) => _params = inputs;

            public GH_Param this[int index] => _params[index];

            private int Add(GH_Param param)
            {
                _params.Add(param);
                return _params.Count - 1;
            }

            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new GH_Param("Number", name, nickname, description, access));
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double defaultValue) =>
                Add(new GH_Param("Number", name, nickname, description, access, defaultValue));
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new GH_Param("Integer", name, nickname, description, access));
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int defaultValue) =>
                Add(new GH_Param("Integer", name, nickname, description, access, defaultValue));
            public int AddLineParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new GH_Param("Line", name, nickname, description, access));
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new GH_Param("Vector", name, nickname, description, access));
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new GH_Param("Plane", name, nickname, description, access));
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new GH_Param("Curve", name, nickname, description, access));
        }

        public class GH_OutputParamManager
        {
            private readonly List<GH_Param> _params;

            internal GH_OutputParamManager(List<GH_Param> outputs) => _params = outputs;

            public GH_Param this[int index] => _params[index];

            private int Add(string kind, string name, string nickname, string description, GH_ParamAccess access)
            {
                _params.Add(new GH_Param(kind, name, nickname, description, access));
                return _params.Count - 1;
            }

            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) => Add("Integer", name, nickname, description, access);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add("Text", name, nickname, description, access);
            public int AddLineParameter(string name, string nickname, string description, GH_ParamAccess access) => Add("Line", name, nickname, description, access);
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access) => Add("Plane", name, nickname, description, access);
            public int AddBoxParameter(string name, string nickname, string description, GH_ParamAccess access) => Add("Box", name, nickname, description, access);
            public int AddBrepParameter(string name, string nickname, string description, GH_ParamAccess access) => Add("Brep", name, nickname, description, access);
            public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) => Add("Mesh", name, nickname, description, access);
        }
    }
}
