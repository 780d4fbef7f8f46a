namespace DeviceBinding
{
    using CommunityToolkit.Diagnostics;
    using DeviceBinding.Services;
    using DeviceBinding.Verifiers.Services;
    using PELTELOR.ElreVia.Core.Components;
    using CdsObjectsHelper.Verifications;

    /// <summary>
    /// An implementation of <see cref="IOnBeforeCompileVerifier"/> to verify the device parameters
    /// when compile.
    /// </summary>
    [TypeGuidAttribute("{1BA0EE3D-88D3-4C9B-9CE7-B5FAFC90093C}")]
    internal class DeviceBindingConstraintsVerifier : IOnBeforeCompileVerifier
    {
        private readonly ICreateVerifiableDeviceAdapter createVerifiableDeviceAdapter;
        private readonly IUpdateAndVerifyBindings updateAndVerifyBindings;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceBindingConstraintsVerifier"/> class.
        /// </summary>
        public DeviceBindingConstraintsVerifier()
            : this(AP.Deps.CreateVerifiableDeviceAdapter(), AP.Deps.CreateUpdateAndVerifyBindings())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceBindingConstraintsVerifier" /> class.
        /// </summary>
        public DeviceBindingConstraintsVerifier(
            ICreateVerifiableDeviceAdapter createVerifiableDeviceAdapter,
            IUpdateAndVerifyBindings updateAndVerifyBindings)
        {
            Guard.IsNotNull(createVerifiableDeviceAdapter, nameof(createVerifiableDeviceAdapter));
            Guard.IsNotNull(updateAndVerifyBindings, nameof(updateAndVerifyBindings));

            this.createVerifiableDeviceAdapter = createVerifiableDeviceAdapter;
            this.updateAndVerifyBindings = updateAndVerifyBindings;
        }

        /// <summary>
        /// Verifies the device parameters before compile.
        /// </summary>
        /// <param name="context">The verify context.</param>
        public void VerifyBeforeCompile(IVerifyContext context)
        {
            // The reference stub of the compile context is the root that deviceable objects are
            // searched under.
            var stub = context.Finder.ReferenceStub;
            // One verifier adapter is created per compile and shared by every deviceable object.
            var deviceAdapterVerifier = this.createVerifiableDeviceAdapter.Execute();

            foreach (var deviceableStub in
                deviceAdapterVerifier.GetDeviceableObjectsFrom(stub))
            {
                // Messages go to the compile messager, so verification problems are reported with
                // compile output rather than thrown.
                updateAndVerifyBindings.Execute(
                    deviceAdapterVerifier,
                    deviceableStub,
                    context.Messager);
            }
        }
    }
}
