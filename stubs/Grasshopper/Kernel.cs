// A stand-in for the Grasshopper API, not Grasshopper: the kinds, access and levels the plug-in
// names, its assembly information, and the data access a component's solve is given.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess { item, list }

    public enum GH_Exposure { primary, hidden }

    public enum GH_RuntimeMessageLevel { Remark, Warning, Error }

    public interface IGH_PreviewObject
    {
        bool Hidden { get; set; }
    }

    /// <summary>
    /// What Grasshopper reads of a plug-in assembly when it loads it.
    /// </summary>
    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => null;
        public virtual Bitmap Icon => null;
        public virtual string Description => null;
        public virtual Guid Id => Guid.Empty;
        public virtual string AuthorName => null;
        public virtual string AuthorContact => null;
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool SetData(int index, object data);
        bool SetDataList(int index, IEnumerable data);
    }

    /// <summary>
    /// An input or output of a component: Kind names its data (Number, Integer, Text, Line, Plane,
    /// Vector, Curve, Box, Brep, Mesh). The host sets an input's Value; a solve fills an output's
    /// Data.
    /// </summary>
    public class GH_Param : IGH_PreviewObject
    {
        public GH_Param(string kind, string name, string nickname, string description, GH_ParamAccess access, object defaultValue = null)
        {
            Kind = kind;
            Name = name;
            NickName = nickname;
            Description = description;
            Access = access;
            Default = defaultValue;
        }

        public string Kind { get; }
        public string Name { get; }
        public string NickName { get; }
        public string Description { get; }
        public GH_ParamAccess Access { get; }
        public object Default { get; }
        public bool Optional { get; set; }
        public bool Hidden { get; set; }

        /// <summary>
        /// The value the host gives an input: one item, or a list for list access.
        /// </summary>
        public object Value { get; set; }

        public List<object> Data { get; } = new List<object>();
    }

    internal class GH_DataAccess : IGH_DataAccess
    {
        private readonly GH_Component _component;

        internal GH_DataAccess(GH_Component component) => _component = component;

        public bool GetData<T>(int index, ref T destination)
        {
            var param = _component.Inputs[index];
            if (!((param.Value ?? param.Default) is T value)) return false;
            destination = value;
            return true;
        }

        public bool SetData(int index, object data)
        {
            _component.Outputs[index].Data.Add(data);
            return true;
        }

        public bool SetDataList(int index, IEnumerable data)
        {
            _component.Outputs[index].Data.AddRange(data.Cast<object>());
            return true;
        }
    }
}
