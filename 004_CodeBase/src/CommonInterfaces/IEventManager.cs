using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace CodeBase.CommonInterfaces
{
    /// <summary>
    /// Manages and merges all kinds of events and services
    /// </summary>
    public interface IEventManager
    {
        /// <summary>
        /// Transaction Completed event.
        /// Called after the transaction completes the operation. If there are sub-transactions, this
        /// event is fired only when the last transaction completes.
        ///
        /// You can check if it is the last transaction by checking <code>e.TransactionRecord.Depth</code>
        /// </summary>
        event EventHandler<PSChangedEventArgs> TransactionCompleted;

        /// <summary>
        /// Event called before the compiler generates the code.
        /// </summary>
        event CompileEventHandler BeforeCompile;

        /// <summary>
        /// Event called before the compiler generates the code and has data about the target and project application.
        /// </summary>
        event EventHandler<IExtendedCompileEventArgs> BeforeCompileExtended;

        /// <summary>
        /// Event called after the compiler generates the code.
        /// </summary>
        event CompileEventHandler AfterCompile;

        /// <summary>
        /// Event called after the compiler generates the code and has data about the target and project application.
        /// </summary>
        event EventHandler<IExtendedCompileEventArgs> AfterCompileExtended;

        /// <summary>
        /// Event to add late language models to the project.
        /// </summary>
        event AddLanguageModelEventHandler AddLateLanguageModel;

        /// <summary>
        /// Event called after the compiler has located addresses for the symbolic file.
        /// </summary>
        event CompileEventHandler AfterLocation;

        /// <summary>
        /// Event called after the compiler generates the code.
        /// </summary>
        event CompileEventHandler AfterGenerateCode;

        /// <summary>
        /// Event called after the <see cref="IsCompilingOrLocating"/> property changes.
        /// </summary>
        event EventHandler IsCompilingOrLocatingChanged;

        /// <summary>
        /// Event called before an application is downloaded to the controller.
        /// </summary>
        event PELTELOR.ElreVia.Core.Online.BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

        /// <summary>
        /// Is project compiling or locating.
        /// </summary>
        bool IsCompilingOrLocating { get; }
    }
}
