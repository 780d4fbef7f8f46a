/*
 * Recomputes a redundancy object's input and output redundant areas from the project's I/O
 * mappings. Update scans the host parameters of each device connector. It resolves each
 * parameter's mapped IEC address in the given application's precompile context and keeps, for each
 * channel type, the direct address that reaches furthest. GetSize turns that address into a byte
 * count measured from byte 0. Update then drops the areas starting at %IB0 or %QB0 and registers
 * fresh ones with those counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.DeviceObject;

namespace Hadron
{
    public static class IORedundancyArea
    {
        /// <summary>
        /// Both areas begin at byte 0, so each area's size equals the highest byte reached plus
        /// one. These strings also pick out which existing areas Update replaces.
        /// </summary>
        private const string StartInputAddress = "%IB0";
        private const string StartOutputAddress = "%QB0";

        /// <summary>
        /// Does nothing when redundancyObject is null. Otherwise it always ends by registering one
        /// area at each start address, even when no I/O is mapped.
        /// </summary>
        [Obsolete("MULTI-TARGET.")]
        public static void Update(int projectHandle, Guid applicationGuid, IRedundancyObject redundancyObject)
        {
            if (redundancyObject is not null)
            {
                // Keeps, for each channel type, the mapped direct address that reaches the
                // highest byte. This sets how far the redundant area must reach.
                var directVariables = new Dictionary<ChannelType, IDirectVariable>();

                // Walks every project object. Only objects that read back as device objects add to
                // the result.
                var objects = AP.Deps.ObjectMgr.GetAllObjects(projectHandle);

                foreach (var objectGuid in objects)
                {
                    var meta = AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);

                    if (!(meta is null))
                    {
                        var deviceObject = meta.Object as IDeviceObject;

                        if (!(deviceObject is null))
                        {
                            foreach (var connector in deviceObject.Connectors)
                            {
                                foreach (IParameter parameter in ((IConnector)connector).HostParameterSet)
                                {
                                    // With no precompile context for applicationGuid, every
                                    // parameter is skipped, and both areas are registered with
                                    // size 0.
                                    var preCompileContext = AP.Deps.LanguageModelMgr.GetPrecompileContext(applicationGuid);

                                    if (!(preCompileContext is null))
                                    {
#pragma warning disable CS0618 // Type or member is obsolete
                                        var expressionInfo = preCompileContext.GetExpressionInfo(applicationGuid, parameter.IoMapping.IecAddress);
#pragma warning restore CS0618

                                        // Addresses that don't resolve to an address expression
                                        // are skipped, so only direct addresses take part in
                                        // sizing.
                                        var addressExpression = expressionInfo?.Expression as IAddressExpression;
                                        if (!(addressExpression is null))
                                        {
                                            var directVariable = addressExpression.DirectAddress;

                                            if (directVariables.ContainsKey(parameter.ChannelType))
                                            {
                                                // Compares the byte each address reaches. When
                                                // two addresses tie, the first one found is kept.
                                                if (GetSize(directVariables[parameter.ChannelType]) < GetSize(directVariable))
                                                {
                                                    directVariables[parameter.ChannelType] = directVariable;
                                                }
                                            }
                                            else
                                            {
                                                directVariables.Add(parameter.ChannelType, directVariable);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Positions are collected first so that the list is not changed while it is being
                // scanned.
                var indexes = new List<int>();

                for (var i = 0; i < redundancyObject.RedundantAreas.Count; i++)
                {
                    var redundantArea = redundancyObject.RedundantAreas[i];
                    if (redundantArea.Start == StartInputAddress || redundantArea.Start == StartOutputAddress)
                    {
                        indexes.Add(i);
                    }
                }

                // Removes from the highest position down so earlier removals don't shift the rest.
                // For example, with matches at [1, 3], removing 1 first would move the item at 3
                // to 2.
                for (var i = indexes.Count - 1; i >= 0; i--)
                {
                    var index = indexes[i];
                    redundancyObject.RedundantAreas.RemoveAt(index);
                }

                // A missing channel type gives an area of size 0. This keeps an entry at the start
                // address instead of leaving it out.
                if (directVariables.ContainsKey(ChannelType.Input))
                {
                    var size = GetSize(directVariables[ChannelType.Input]);
                    redundancyObject.RegisterRedundantArea(StartInputAddress, size);
                }
                else
                {
                    redundancyObject.RegisterRedundantArea(StartInputAddress, 0);
                }

                if (directVariables.ContainsKey(ChannelType.Output))
                {
                    var size = GetSize(directVariables[ChannelType.Output]);
                    redundancyObject.RegisterRedundantArea(StartOutputAddress, size);
                }
                else
                {
                    redundancyObject.RegisterRedundantArea(StartOutputAddress, 0);
                }
            }
        }

        private static long GetSize(IDirectVariable directVariable)
        {
            // Any size not listed here gives 0 bytes.
            var directVariableSize = 0;

            // Gives the byte width of one item. A bit counts as one byte because the area is sized
            // in whole bytes and the bit lies inside its byte.
            switch (directVariable.Size)
            {
                case DirectVariableSize.Bit:
                case DirectVariableSize.Byte:
                    directVariableSize = 1;
                    break;
                case DirectVariableSize.Word:
                    directVariableSize = 2;
                    break;

                case DirectVariableSize.DWord:
                    directVariableSize = 4;
                    break;
                case DirectVariableSize.LWord:
                    directVariableSize = 8;
                    break;
            }

            // Ends the area just past the highest mapped item. For example, a word at component 10
            // gives (10 + 1) * 2 = 22 bytes from byte 0; a bit at 10.x gives 11 bytes.
            return (directVariable.Components.First() + 1L) * directVariableSize;
        }
    }
}
