/*
 * Keeps a set of the user names of everyone who has solved this component, and stores the set in
 * the Grasshopper file. SolveInstance adds the current process user name and outputs the set.
 * Write saves the set as one comma-joined string under the ComputerNames key, and Read splits that
 * string back and merges it into the set.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;

namespace MELLALOR.GALVARA.GH.Components
{
    public class UserComputerNameComponent : GH_Component
    {
        public string computerName;
        private const string Key = "ComputerNames";
        /// <summary>
        /// Holds each name once. HashSet does not guarantee enumeration order, so the output order
        /// may vary.
        /// </summary>
        public HashSet<string> computerNames = new HashSet<string>();

        public UserComputerNameComponent()
          : base("UCN", "UCN", "", "MELLALOR", "Bim") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager) { }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("UNC", "", "", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Environment.UserName is the login name of the user running the process, not the
            // machine name.
            computerName = Environment.UserName;
            if (computerNames != null && !computerNames.Contains(computerName))
            {
                computerNames.Add(computerName);
            }

            if (computerNames != null)
            {
                DA.SetDataList(0, computerNames);
            }
        }

        /// <summary>
        /// The hidden exposure keeps the component off the toolbar panels.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => null;

        public override bool Write(GH_IWriter writer)
        {
            // The names are joined with commas because the writer stores them under one string
            // key.
            string serializedSet = string.Join(",", computerNames);

            // Write the serialized data to the writer
            writer.SetString(Key, serializedSet);

            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            // Read the serialized data from the reader
            string serializedSet = reader.GetString(Key);

            // Deserialize the data into the computerNames set
            string[] stringsArray = serializedSet.Split(',');
            // Names already in the set are skipped, so reading merges with any names added before.
            foreach (string name in stringsArray)
                if (!computerNames.Contains(name))
                    computerNames.Add(name);

            return base.Read(reader);
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("6fba3c2e-bc72-4746-9113-85f3795a055b");
            }
        }
    }
}
