/*
 * Builds a disassembler for a requested GUID and copies the byte-order and x86-64 flags from the
 * create parameters onto it. One lazily created instance holds a GUID-to-type table, filled in the
 * private constructor. Create looks up the GUID in that table and instantiates the matching type.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler
{
    internal sealed class DisassemblerFactory
    {
        #region Singleton

        private static DisassemblerFactory _instance; 
        private Dictionary<Guid, Type> _guidMappings;
        private DisassemblerFactory()
        {
            _guidMappings = new Dictionary<Guid, Type>();
            _guidMappings.Add(new Guid("{CC6D601F-AB32-4991-AC54-1EE1B3E1C871}"), typeof(ARM.ARMDisassembler));
            _guidMappings.Add(new Guid("{a371ae3c-17da-4847-ae8b-e9ec561c936c}"), typeof(ARM64.ARM64Disassembler));
            _guidMappings.Add(new Guid("{66f31c7b-3df3-4493-9c8c-546fc2f5fbf6}"), typeof(ARMCortex.ARMCortexDisassembler));
            // This GUID and the next both map to the same class, so either one yields the same
            // disassembler type.
            _guidMappings.Add(new Guid("{976ae257-c47e-4874-b5e9-5090fb4b8d5b}"), typeof(Code386.Code386Disassembler));
            _guidMappings.Add(new Guid("{c746dd9c-011f-4ab9-a555-eb14c69f50cf}"), typeof(Code386.Code386Disassembler));
            _guidMappings.Add(new Guid("{f21ea3a3-23d3-4d1b-b90b-a65960403063}"), typeof(PPC.PPCDisassembler));
            _guidMappings.Add(new Guid("{E08C90CC-88B2-46a3-8363-4B2EC483F27E}"), typeof(TriCore.TriCoreDisassembler));
        }

        internal static DisassemblerFactory Instance
        {
            get {
                // The object is built on first access, and later accesses return that same object
                // and its table.
                if (_instance == null)
                {
                    _instance = new DisassemblerFactory();
                }
                return _instance;
            }
        }

        #endregion

        #region public methods

        internal ICodeBytesOnlyDisassembler Create(DisassemblerCreateParams disassemblerCreateParams)
        {
            ICodeBytesOnlyDisassembler disassembler = null;
            Type disassemblerType = null;
            if(_guidMappings.TryGetValue(disassemblerCreateParams.Guid, out disassemblerType))
            {
                // Activator.CreateInstance with only a type calls that type's parameterless
                // constructor.
                disassembler = Activator.CreateInstance(disassemblerType) as ICodeBytesOnlyDisassembler;
                disassembler.MotorolaByteOrder = disassemblerCreateParams.MotorolaByteOrder;
                disassembler.Isx86_64 = disassemblerCreateParams.Isx86_64;
            }
            // This is still null when the GUID is not in the table, so callers get null for an
            // unknown GUID.
            return disassembler;
        }
        #endregion
    }
}
