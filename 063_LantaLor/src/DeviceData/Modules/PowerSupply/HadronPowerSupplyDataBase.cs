namespace LantaLor.DeviceData.Modules.PowerSupply
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using PELTELOR.ElreVia.DeviceObject;
    using Evsatro.Devices.Configurations.Helpers;
    using Evsatro.Devices.DeviceData;
    using Evsatro.Devices.DeviceData.DevicesBase;
    using Evsatro.Devices.Verification;
    using Evsatro.DiagramEditor;
    using Evsatro.DiagramEditor.Verifications;
    using IDependencies = LantaLor.IDependencies;

    /// <summary>
    /// Hadron power supply base class
    /// </summary>
    [Serializable]
    public class HadronPowerSupplyDataBase : PowerSupplyDataBase, IVerifiableOnCompilation, IRedundantPowerSupply
    {
        /// <summary>
        /// Low part of the EtherCAT address and instance id for a slot-0 power supply; the rack
        /// number fills the upper byte. Example: rack 2 gives 2 * 256 + 31 = 543.
        /// </summary>
        private const int EthercatAddressInSlotZero = 31;

        /// <summary>
        /// Initializes a new instance of the <see cref="LantaLor.DeviceData.Modules.PowerSupply.HadronPowerSupplyDataBase"/> class.
        /// </summary>
        public HadronPowerSupplyDataBase() : 
            base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LantaLor.DeviceData.Modules.PowerSupply.HadronPowerSupplyDataBase"/> class.
        /// </summary>
        /// <param name="uniqueId">
        /// Device unique id
        /// </param>
        /// <param name="configuration">
        /// Configuration class this device belongs to
        /// </param>
        public HadronPowerSupplyDataBase(Guid uniqueId, Configuration configuration) :
            base(uniqueId, configuration)
        {
        }

        /// <summary>
        /// Gets a value indicating wether the power supply is redundant or not
        /// </summary>
        public bool IsRedundantPowerSupply
        {
            // Any power supply that is not the project's primary PSU counts as redundant.
            get { return !RedundancyHelper.IsPrimaryPsu(this.MetaObject.ProjectHandle, this.MetaObject.ObjectGuid); }
        }

        /// <summary>
        /// Gets the module consumption
        /// </summary>
        public override int CurrentConsumption
        {
            get
            {
                // A redundant supply reports the base consumption negated, e.g. 500 becomes -500.
                // The primary one reads parameter 2231369733 from its master connector, and
                // returns 0 when that is missing or not an integer.
                if (this.IsRedundantPowerSupply)
                {
                    return -base.CurrentConsumption;
                }
                else
                {
                    IConnector masterConector = ParameterHelper.GetMasterToolConnector(this.MetaObject.Object as IDeviceObject);

                    PELTELOR.ElreVia.DeviceObject.IParameter paramReserver1 = ParameterHelper.GetConnectorParameter(2231369733L, masterConector);

                    int powerSupply2SupplyCurrent;

                    if (!int.TryParse(paramReserver1 != null ? paramReserver1.Value : string.Empty, NumberStyles.Integer, CultureInfo.InvariantCulture, out powerSupply2SupplyCurrent))
                    {
                        return 0;
                    }

                    return powerSupply2SupplyCurrent;
                }
            }
        }

        /// <summary>
        /// Overriden Verify method for Hadron power supply related verification code. 
        /// </summary>
        /// <param name="verifier">
        /// Verifier reference.
        /// </param>
        /// <param name="afterCompile">
        /// Indicates if is called after compile.
        /// </param>
        public override void Verify(IVerifier verifier, bool afterCompile)
        {
            // Position checks run before compile only.
            if (afterCompile)
            {
                return;
            }

            base.Verify(verifier, afterCompile);
            this.VerifyPowerSupplyPosition(verifier);
        }

        /// <summary>
        /// Verify the power supply position
        /// </summary>
        /// <returns>
        /// Indicates if the power supply is in the right position.
        /// </returns>
        public bool VerifyPowerSupplyPosition()
        {
            // Passing no verifier runs the same position checks but suppresses the error messages.
            return this.VerifyPowerSupplyPosition(null);
        }

        /// <summary>
        /// Creates a dictionary with the new values for the Ethercat address.
        /// </summary>
        /// <returns>
        /// New values for Ethercat address.
        /// </returns>
        protected override IDictionary<long, string> GetNewValuesEthercatAddress()
        {
            // Only a slot-0 supply gets the rack-based address; other slots use the base rule.
            if (this.Rack != null && this.RackSlot == 0)
            {
                int value = (this.Rack.Number * 256) + EthercatAddressInSlotZero;

                return new Dictionary<long, string>() { { 1074855936L, $"{value}" } };
            }

            return base.GetNewValuesEthercatAddress();
        }

        /// <summary>
        /// Creates a dictionary with the new values for the instance Id.
        /// </summary>
        /// <returns>
        /// New values for instance Id.
        /// </returns>
        protected override IDictionary<long, string> GetNewValuesInstanceId()
        {
            if (this.Rack != null && this.RackSlot == 0)
            {
                Dictionary<long, string> newValues = new Dictionary<long, string>();

                IParameter instanceIdParam = ParameterHelper.GetConnectorParameter(2147483649L, this.ChildConnector);

                if (instanceIdParam != null)
                {
                    int value = (this.Rack.Number * 256) + EthercatAddressInSlotZero;

                    // Sets the instanceId parameter if current value is not the expected one.
                    string instaceValue = value.ToString(CultureInfo.InvariantCulture);

                    // Only a differing value is added, so an empty dictionary means the instance
                    // id is already correct or the parameter is missing.
                    if (string.CompareOrdinal(instaceValue, instanceIdParam.Value) != 0)
                    {
                        newValues.Add(2147483649L, instaceValue);
                    }
                }

                return newValues;
            }
            else
            {
                return base.GetNewValuesInstanceId();
            }
        }

        /// <summary>
        /// Verify the power supply position
        /// </summary>
        /// <param name="verifier">
        /// The verifier.
        /// </param>
        /// <returns>
        /// Indicates if the power supply is in the right position.
        /// </returns>
        private bool VerifyPowerSupplyPosition(IVerifier verifier)
        {
            if (this.Rack != null)
            {
                List<string> errorMessages = new List<string>();

                // A lone power supply belongs in slot 0, except in a primary redundant project.
                if (this.Rack.GetModuleCount(typeof(PowerSupplyDataBase)) == 1)
                {
                    // we don't need to verify it if the CPU is redundant
                    if (RedundancyHelper.GetRedundancyInfo(AP.Deps.Engine.Projects.PrimaryProject.Handle) != CodeBase.Enuns.RedundancyInfoEnum.Primary && this.RackSlot != 0)
                    {
                        errorMessages.Add(string.Format(CultureInfo.InvariantCulture, Strings.HX8000Data_RackPositionError, this.DeviceName, "0", this.RackNum)); 
                    }
                }
                else if (this.RackSlot != 0 && this.RackSlot != 1)
                {
                    // in second slot should be the powersupply
                    PowerSupplyDataBase powerSupply = Configuration.FindDevice(this.Rack.GetDeviceList()[0], AP.Deps.Engine.Projects.PrimaryProject.Handle) as PowerSupplyDataBase;

                    // A supply outside slots 0 and 1 is pointed at the free one. It is told slot 1
                    // when the first listed device is a power supply, and slot 0 when the second
                    // is.
                    if (powerSupply != null)
                    {
                        // if the verification go here that's mean this power supply it's in the second slot
                        errorMessages.Add(string.Format(CultureInfo.InvariantCulture, Strings.HX8000Data_RackPositionError, this.DeviceName, "1", this.RackNum)); 
                    }
                    else
                    {
                        // in the first slot should be the powersupply
                        powerSupply = Configuration.FindDevice(this.Rack.GetDeviceList()[1], AP.Deps.Engine.Projects.PrimaryProject.Handle) as PowerSupplyDataBase;

                        if (powerSupply != null)
                        {
                            // if the verification go here that's mean this power supply it's in the first slot
                            errorMessages.Add(string.Format(CultureInfo.InvariantCulture, Strings.HX8000Data_RackPositionError, this.DeviceName, "0", this.RackNum)); 
                        }
                        else
                        {
                            // Neither of the first two listed devices is a power supply. Each
                            // other supply adds a message: slot 0 if it sits after this one, slot
                            // 1 if before.
                            foreach (Guid moduleId in this.Rack.GetDeviceList())
                            {
                                powerSupply = Configuration.FindDevice(moduleId, AP.Deps.Engine.Projects.PrimaryProject.Handle) as PowerSupplyDataBase;

                                if (powerSupply != null && (HadronPowerSupplyDataBase)powerSupply != this)
                                {
                                    // if the verification go here that's mean this power supply it's in the first slot
                                    if (powerSupply.RackSlot > this.RackSlot)
                                    {
                                        errorMessages.Add(string.Format(CultureInfo.InvariantCulture, Strings.HX8000Data_RackPositionError, this.DeviceName, "0", this.RackNum)); 
                                    }
                                    else
                                    {
                                        errorMessages.Add(string.Format(CultureInfo.InvariantCulture, Strings.HX8000Data_RackPositionError, this.DeviceName, "1", this.RackNum)); 
                                    }
                                }
                            }
                        }
                    }
                }

                // Errors are reported under Guid.Empty, not this device's id. The result is false
                // whether or not a verifier was given.
                if (errorMessages.Count > 0)
                {
                    if (verifier != null)
                    {
                        foreach (string msg in errorMessages)
                        {
                            verifier.NotifyError(Guid.Empty, msg);
                        }
                    }

                    return false;
                }
            }

            return true;
        }
    }
}
