/*
 * Hands out IEC identifiers that clash neither with declarations visible in the PLC's IO
 * application nor with names already returned. The declaration names are loaded on the first
 * check, and every returned name joins the same set, so names stay unique across all calls on one
 * instance.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Compile;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    // generates unique variable name for IEC variable
    public class UniqueVariableCreator
    {
        private IIdentifierInfo[] _declInfo = null;
        private HashSet<string> _hsIdentifier = null;
        readonly IDeviceObject _PLC = null;

        public UniqueVariableCreator( IDeviceObject PLC )
        { 
            _PLC = PLC;
        }

        #region private methods

		private void Initialize()
		{
			if( _declInfo == null )
			{
				Guid PLCCompileContext = J1939Helper.GetIoApplicationGuid( _PLC ); 
				IPreCompileContext PrecompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext( PLCCompileContext );
				
				IPrecompileScope PrecompileScope = PrecompileContext.CreatePrecompileScope( Guid.Empty );
				_declInfo = PrecompileScope.GetAllDeclarations();

				_hsIdentifier = new HashSet<string>();
				foreach( IIdentifierInfo Info in _declInfo )
				{
					_hsIdentifier.Add( Info.Name );
				}
			}
		}

		#endregion
		#region public methods

		public string CreateUniqueIdentifier( string stBaseName )
		{
			int i = 1;
			string stIdentifier = stBaseName;
			// Suffixes count up from 1 until a free name appears. With 'Speed' and 'Speed_1'
			// taken, 'Speed_2' is returned. A base already ending in an underscore gets no extra
			// one, so 'Speed_' tries 'Speed_1'.
			while( !CheckUniqueIdentifier( stIdentifier ) )
			{
				if( stBaseName.EndsWith( "_" ) )
				{
					stIdentifier = stBaseName + i.ToString();
				}
				else
				{
					stIdentifier = stBaseName + "_" + i.ToString();
				}
				i++;
			}

			_hsIdentifier.Add( stIdentifier );
			return stIdentifier;
		}

		private bool CheckUniqueIdentifier( string stIdentifier )
		{
			// check input parameters
			if( stIdentifier == "" )
				return false;

			// The empty-name check runs first, so declarations are loaded only on the first real
			// check.
			if( _declInfo == null )
				Initialize();

			return !_hsIdentifier.Contains( stIdentifier );
		}

		#endregion
    }
}
