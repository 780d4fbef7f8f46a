using System;
using PELTELOR.ElreVia.Core.Objects;

namespace Protocols.Diagnostic
{
	/// <summary>
	/// Keeps diagnostic variable sources and the lists they are written to.
	/// </summary>
	public interface IStoreDiagnosticVariable
	{
        /// <summary>
        /// Indica si la variable de diagnóstico de juego de variables en Gvl separadas está en el proyecto.
        /// </summary>
        bool IsSeparateDiagnosticVariablesFrom(IMetaObjectStub referenceStub);

        /// <summary>
        /// Guarda que en el proyecto hay una variable de diagnóstico de juego de variables en Gvl separadas.
        /// </summary>
        [Obsolete("MULTI-TARGET.")]
		void SetIsSeparateDiagnosticVariablesToProject(bool value);

        /// <summary>
        /// Devuelve las GVLs donde se encuentra la variable de diágnostico con juego de variables separdas.
        /// </summary>
        string[] GetDiagnosticVariablesGvlNamesFrom(IMetaObjectStub referenceStub);

        /// <summary>
        /// Returns the list that holds diagnostics of the given kind for the referenced target.
        /// </summary>
        string GetDiagnosticVariableGvlNameFrom(IMetaObjectStub referenceStub, DiagnosticKind diagnosticKind);

        /// <summary>
        /// Agrega una variable para el diagnóstico.
        /// </summary>
        void Add(IDiagnosticVariable diagnosticVariable);

        /// <summary>
        /// These two work project-wide rather than per target; a change is marked first and then
        /// applied.
        /// </summary>
        [Obsolete("MULTI-TARGET.")]
        void NeedUpdate();
        [Obsolete("MULTI-TARGET.")]
        void Update();

        /// <summary>
        /// Tells whether the stub is one of the generated diagnostic lists.
        /// </summary>
        bool IsGvlDiagnosticVariable(IMetaObjectStub mos);
    }
}
