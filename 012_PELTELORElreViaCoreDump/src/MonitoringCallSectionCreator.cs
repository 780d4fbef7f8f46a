/*
 * Reads the current values of properties marked for monitoring by call, for each instance of the
 * programs, global variable lists and function blocks that declare them, and writes them into a
 * core dump section. CreateListOfInstancePaths first builds the distinct instance paths of such
 * properties from the compile context. StoreValuesInDump then loads the paths in parallel on
 * worker threads while the calling thread keeps the message loop running. Each value is written as
 * one record under a lock on the shared BinaryWriter, so records follow the order in which loads
 * finish, not the path order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CoreDump
{
	internal class MonitoringCallSectionCreator : CoreDumpSectionCreator
    {
        private delegate void ProgressUpdateDelegate(string s);
		private readonly ICompileContext10 _comcon;
        /// <summary>
        /// Starts as an empty list, so StoreValuesInDump stores nothing if path collection aborts
        /// before assigning it.
        /// </summary>
        private IEnumerable<string> _instancePaths = new LList<string>();

		public MonitoringCallSectionCreator(TOC_TAGS tag, Guid appGuid) : base(tag)
		{
            _comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(appGuid) as ICompileContext10;
        }

		protected override bool CreateSection(BinaryWriter binWriter)
        {
            if (_comcon == null)
            {
                return false;
            }

            CreateListOfInstancePaths();

            return StoreValuesInDump(binWriter);
		}

		private bool StoreValuesInDump(BinaryWriter binWriter)
        {
            IOnlineApplication onlApp = APEnvironment.OnlineMgr.GetApplication(_comcon.ApplicationGuid);
            if (onlApp == null)
            {
                return false;
            }
            // Worker threads hand progress text to the primary thread through this delegate.
            ProgressUpdateDelegate progressDelegate = delegate (string s)
            {
                ProgressCallback.TaskProgress(s, 0);
            };

            // Holds the paths already handled; its count drives the progress text.
            var calledProps = new ConcurrentBag<string>();

            // Up to 20 paths are loaded at once. The whole loop runs inside one task so that the
            // calling thread can wait on it below.
            var allTasks = Task.Factory.StartNew(() => Parallel.ForEach(_instancePaths, new ParallelOptions() {MaxDegreeOfParallelism = 20 }, (instPath, state) =>
                                                  {
                                                      if (AbortCreation)
                                                      {
                                                          // Break only stops further iterations from starting;
                                                          // this iteration still goes on to store its path.
                                                          state.Break();
                                                      }

                                                      // Progress is posted when the handled count is a
                                                      // multiple of 10, such as 0, 10 or 20.
                                                      // _instancePaths.Count() runs the deferred Distinct
                                                      // again each time.
                                                      if ((calledProps.Count % 10) == 0)
                                                      {
                                                          APEnvironment.Engine.InvokeInPrimaryThread(progressDelegate, new[] {string.Format("{0} ({1}/{2})", LocalizedTagName, calledProps.Count, _instancePaths.Count())}, true);

                                                      }

                                                      StorePropertyInDump(binWriter, instPath, onlApp);
                                                      calledProps.Add(instPath);
                                                  }));

            Task[] tasks = new[] { allTasks };
            // Waits in 5 ms steps and pumps Windows messages in between, so the UI and the posted
            // progress updates keep running while the workers read.
            while (!Task.WaitAll(tasks, 5))
            {
                Application.DoEvents();
            }
            return true;
        }

        /// <summary>
        /// Resolves the path to a variable reference and loads only paths whose address info is a
        /// property, either directly or as the base of a dereference. A load that throws
        /// LoadingRawDataException leaves that property out of the dump.
        /// </summary>
        private void StorePropertyInDump(BinaryWriter binWriter, string instPath, IOnlineApplication onlApp)
        {
            var vref = APEnvironment.LanguageModelMgr.GetVarReference(_comcon.ApplicationGuid, instPath);
            var accessInfo = vref.AddressInfo as IPropertyAddressInfo;
            if (vref.AddressInfo is IDeRefAccessInfo)
            {
                accessInfo = ((IDeRefAccessInfo)vref.AddressInfo).Base as IPropertyAddressInfo;
            }

            if (accessInfo != null)
            {
                var property = new VarRef(onlApp.ApplicationGuid, accessInfo);
                byte[] varValue = null;
                try
                {
                    varValue = RawDataLoader.LoadFromOnlineApplication(onlApp, property, false);
                }
                catch (LoadingRawDataException)
                {
                    return;
                }

                // The writer is shared by all workers, and the lock keeps each record together:
                // instance area and offset, property area, getter offset, value length and value
                // bytes.
                lock (binWriter)
                {
                    binWriter.Write(accessInfo.AreaInstance);
                    binWriter.Write(accessInfo.OffsetInstance);
                    binWriter.Write(accessInfo.AreaProperty);
                    binWriter.Write(accessInfo.OffsetGet);
                    binWriter.Write(varValue.Length);
                    binWriter.Write(varValue);
                }
            }
        }

        /// <summary>
        /// For each signature that may carry qualifying properties, appends every property name to
        /// every instance path of that signature, so Main.fb1 and Speed give Main.fb1.Speed.
        /// Distinct drops duplicates, and an abort returns without assigning the list.
        /// </summary>
        private void CreateListOfInstancePaths()
        {
            var allInstPaths = new LList<string>();

            var ctxtCommon = (ICompileContextCommon)_comcon;

            foreach (var sign in ctxtCommon.AllSignatures)
            {
                if (AbortCreation)
                {
                    return;
                }

                if (!MightHaveProperty(sign))
                {
                    continue;
                }
                var properties = GetProperties(sign);
                if (!properties.Any())
                {
                    continue;
                }

                IVariable[] constValues;
                ISignature[] signArray;
                string[] instPaths = _comcon.InstancePaths(sign, out constValues, out signArray, true, false, false);
                foreach (string path in instPaths)
                {
                    foreach (var prop in properties)
                    {
                        allInstPaths.Add(path + "." + prop.Name);
                    }
                }
            }

            _instancePaths = allInstPaths.Distinct();
        }

        /// <summary>
        /// Keeps members that are properties with a getter and whose monitoring attribute has the
        /// call value.
        /// </summary>
        private IEnumerable<IVariable> GetProperties(ISignature sign)
        {
            var properties = new LList<IVariable>();
            foreach (var item in sign.All)
            {
                if (item.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) &&
                    item.HasAttribute(CompileAttributes.ATTRIBUTE_GET) &&
                    item.HasAttribute(CompileAttributes.ATTRIBUTE_MONITORING) &&
                    item.GetAttributeValue(CompileAttributes.ATTRIBUTE_MONITORING) == CompileAttributes.ATTRIBUTEVALUE_CALL)
                {
                    properties.Add(item);
                }
            }

            return properties;
        }

        /// <summary>
        /// Only program instances, global variable declarations and function blocks are searched.
        /// </summary>
        private static bool MightHaveProperty(ISignature sign)
        {
            if (sign.POUType == Operator.tcPOUProgramInstance ||
                sign.POUType == Operator.tcPOUGlobVarDecl ||
                sign.POUType == Operator.tdPOUFunctionBlock)
            {
                return true;
            }
            return false;
        }
	}
}
