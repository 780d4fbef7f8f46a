using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBase
{
  /// <summary>
  /// Base class for project constraints verifiers
  /// to easy the implementation of a verifier without
  /// forgetting some common steps.
  /// </summary>
  public class BaseProjectConstraintsVerifier : ISystemInstanceRequiresInitialization
  {
    /// <summary>
    /// Static, so turning verification off affects every verifier in the process.
    /// </summary>
    private static bool _allowVerify = true;
    private CommonInterfaces.IEventManager _eventManager = null;

    #region Properties

    /// <summary>
    /// Allow performing the verification.
    /// </summary>
    public static bool AllowVerify
    {
      get { return _allowVerify; }
      set { _allowVerify = value; }
    }

    /// <summary>
    /// Get or set the event manager.
    /// </summary>
    protected CommonInterfaces.IEventManager EventManager
    {
      // Fetched on first use from the component manager unless a value was set first, which lets a
      // caller substitute its own.
      get
      {
        if (_eventManager == null)
        {
          _eventManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<CommonInterfaces.IEventManager>();
        }
        return _eventManager;
      }
      set
      {
        _eventManager = value;
      }
    }

    #endregion

    /// <summary>
    /// When all system instances have become available.
    /// </summary>
    public virtual void OnAllSystemInstancesAvailable()
    {
      // Subscribes only once all system instances exist, because the event manager is itself a
      // system instance.
      AttachEventManager();
    }

    /// <summary>
    /// Attach the methods that are executed for the defined events.
    /// </summary>
    protected virtual void AttachEventManager()
    {
      // Each call adds another handler, so calling this twice runs Verifier twice per compile.
      this.EventManager.BeforeCompile += OnBeforeCompile;
    }

    protected virtual void OnBeforeCompile(object sender, CompileEventArgs e)
    {
      Verifier();
    }

    /// <summary>
    /// The class in which this method is overriden, must implement IGlobalVerificationParticipant.
    /// </summary>
    [Obsolete("MULTI-TARGET.")]
    protected virtual void Verifier() { }
  }
}
