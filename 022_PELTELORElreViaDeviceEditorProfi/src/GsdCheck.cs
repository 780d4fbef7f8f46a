/*
 * Checks a parsed GSD description for contradictory keyword settings and logs a GsdException for
 * each contradiction it finds. Check runs the DPV1 rule set only when the file's StationType is 0.
 * Each rule pairs a list of main conditions, which must all hold, with a list of additional
 * conditions, and every additional condition that also holds is reported as conflicting with the
 * main ones. A condition either compares a boolean property with an expected value or applies a
 * predicate to a long property, and missing keywords read as false or 0.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    internal class GsdCheck
    {
        /// <summary>
        /// One test on a single GSD keyword: without a predicate it compares the boolean property
        /// with value, otherwise it runs the predicate on the long property and ignores value.
        /// </summary>
        class Condition
        {
            internal string keyword;
            /// <summary>
            /// Expected boolean value; it only takes part in Check and Description when no
            /// predicate is set.
            /// </summary>
            internal bool value;
            private Predicate<long> match;
            private string txt;

            /// <summary>
            /// txt is appended to the keyword to describe the test, so " &gt; 0" yields
            /// "c1_max_data_len &gt; 0"; value stays false here.
            /// </summary>
            internal Condition(string keyword, Predicate<long> match, string txt)
            {
                this.keyword = keyword;
                this.match = match;
                this.txt = txt;
            }

            internal Condition(string keyword, bool value)
            {
                this.keyword = keyword;
                this.value = value;
            }

            /// <summary>
            /// Returns a new boolean condition expecting the opposite value; match and txt are not
            /// carried over, so it is only used on boolean conditions.
            /// </summary>
            internal Condition Negative
            {
                get 
                {
                    return new Condition(keyword, !value);
                }
            }

            internal string Description
            {
                get
                {
                    // Boolean descriptions keep a trailing space, e.g. "dpv1_slave = 0 ", which
                    // later shows up as a double space before the " <--> " separator.
                    if (match == null)
                    {
                        if (!value)
                            return keyword + " = 0 ";
                        else
                            return keyword + " = 1 ";
                    }
                    else
                    {
                        return keyword + txt;
                    }
                }

            }

            internal bool Check(GsdFile gsdFile)
            {
                if (match == null)
                {
                    // A keyword absent from the file reads as false, so a Negative condition
                    // (expecting false) holds when the keyword is missing.
                    return gsdFile.GetBoolProperty(this.keyword, false) == this.value;
                }
                else
                {
                    // An absent keyword reads as 0, so a "> 0" predicate fails for it and the
                    // condition is not reported.
                    long longValue = gsdFile.GetLongProperty(this.keyword, 0);
                    return match(longValue);
                }
            }
        }

        private readonly ErrorLog errorLog;
        private readonly GsdFile gsdFile;

        /// <summary>
        /// Errors found later are logged against this same gsdFile in errorLog.
        /// </summary>
        public GsdCheck(GsdFile gsdFile, ErrorLog errorLog)
        {
            this.gsdFile = gsdFile;
            this.errorLog = errorLog;
        }

        internal void Check()
        {
            if (gsdFile.StationType == 0)
                CheckSlaveDPV1(gsdFile);
        }

        /// <summary>
        /// The parameter is the same object as the field when called from Check; the CheckCondition
        /// calls below read the field.
        /// </summary>
        private void CheckSlaveDPV1(GsdFile gsdFile)
        {
            //# 5.3.2 (DPV1 basic support)
            Condition dpv1_slave = new Condition("dpv1_slave", true);
            Condition c1_read_write_supp = new Condition("c1_read_write_supp", true);
            Condition dpv1_data_types = new Condition("dpv1_data_types", true);
            Condition check_cfg_mode = new Condition("check_cfg_mode", true);
            // With dpv1_slave = 0, each of these keywords set to 1 is logged, e.g. "dpv1_slave = 0
            // <--> c1_read_write_supp = 1 ".
            CheckCondition( new Condition[] { dpv1_slave.Negative },
                            new Condition[] {   c1_read_write_supp,
                                                dpv1_data_types,
                                                check_cfg_mode });

            Condition c1_max_data_len = new Condition("c1_max_data_len", (value) => { return value > 0; }, " > 0");
            Condition c1_response_timeout = new Condition("c1_response_timeout", (value) => { return value > 0; }, " > 0");
            Condition diagnostic_alarm_supp = new Condition("diagnostic_alarm_supp", true);
            Condition process_alarm_supp = new Condition("process_alarm_supp", true);
            Condition pull_plug_alarm_supp = new Condition("pull_plug_alarm_supp", true);
            Condition status_alarm_supp = new Condition("status_alarm_supp", true);
            Condition update_alarm_supp = new Condition("update_alarm_supp", true);
            Condition manufacturer_specific_alarm_supp = new Condition("manufacturer_specific_alarm_supp", true);
            // Applies to a DPV1 slave with c1_read_write_supp = 0: a positive data length or
            // response timeout, or any alarm support flag set to 1, is logged against that pair.
            CheckCondition( new Condition[] {   dpv1_slave,
                                                c1_read_write_supp.Negative },
                            new Condition[] {   c1_read_write_supp,
                                                c1_max_data_len,
                                                c1_response_timeout,
                                                diagnostic_alarm_supp,
                                                process_alarm_supp,
                                                pull_plug_alarm_supp,
                                                status_alarm_supp,
                                                update_alarm_supp,
                                                manufacturer_specific_alarm_supp });

            Condition diagnostic_alarm_required = new Condition("diagnostic_alarm_required", true);
            Condition process_alarm_required = new Condition("process_alarm_required", true);
            Condition pull_plug_alarm_required = new Condition("pull_plug_alarm_required", true);
            Condition status_alarm_required = new Condition("status_alarm_required", true);
            Condition update_alarm_required = new Condition("update_alarm_required", true);
            Condition manufacturer_specific_alarm_required = new Condition("manufacturer_specific_alarm_required", true);
            // Each of the six following rules applies to a DPV1 slave with c1_read_write_supp = 1
            // and pairs one alarm's support flag with its required flag, so diagnostic_alarm_supp
            // = 0 together with diagnostic_alarm_required = 1 gives one error.
            CheckCondition( new Condition[] {   dpv1_slave,
                                                c1_read_write_supp,
                                                diagnostic_alarm_supp.Negative },
                            new Condition[] {   diagnostic_alarm_required });

            CheckCondition( new Condition[] {   dpv1_slave,
                                                c1_read_write_supp,
                                                process_alarm_supp.Negative },
                            new Condition[] {   process_alarm_required });

            CheckCondition( new Condition[] {   dpv1_slave,
                                                c1_read_write_supp,
                                                pull_plug_alarm_supp.Negative },
                            new Condition[] {   pull_plug_alarm_required });

            CheckCondition( new Condition[] {   dpv1_slave,
                                                c1_read_write_supp,
                                                status_alarm_supp.Negative },
                            new Condition[] {   status_alarm_required });

            CheckCondition( new Condition[] {   dpv1_slave,
                                                c1_read_write_supp,
                                                update_alarm_supp.Negative },
                            new Condition[] {   update_alarm_required });

            CheckCondition( new Condition[] {   dpv1_slave,
                                                c1_read_write_supp,
                                                manufacturer_specific_alarm_supp.Negative },
                            new Condition[] {   manufacturer_specific_alarm_required });
        }

        /// <summary>
        /// Main conditions are tested in order and the first one that fails ends the rule without
        /// logging anything; only when all hold is each additional condition tested, giving one
        /// error per additional condition that holds.
        /// </summary>
        private void CheckCondition(Condition[] main, Condition[] additional)
        {
            string mainDescriptions = String.Empty;

            foreach (Condition c in main)
            {
                if (!c.Check(this.gsdFile))
                {
                    return;
                }
                // The separator goes only between entries, so two main conditions give "dpv1_slave
                // = 1  and c1_read_write_supp = 1 ".
                if (!String.IsNullOrEmpty(mainDescriptions))
                {
                    mainDescriptions += " and ";
                }
                mainDescriptions += c.Description;

            }
            foreach (Condition c in additional)
            {
                if (c.Check(this.gsdFile))
                {
                    // With an empty main array the message starts directly with " <--> ".
                    string message = mainDescriptions + " <--> " + c.Description;
                    this.errorLog.AddError(this.gsdFile, new GsdException(message));
                }
            }
            return;
        }

        private bool Check(Condition c)
        {
            return (this.gsdFile.GetBoolProperty(c.keyword, false) == c.value);
        }
    }
}
