/*
 * Edits one chromatogram-extraction parameter set through a panel of combo boxes, text boxes and
 * check boxes. Assigning ParameterSets stores an original and a current set, fills the choice
 * lists, copies values into the controls with handlers detached, checks for changes and validity,
 * and then subscribes to the current set's change event. User edits pass through Validating,
 * SelectedIndexChanged and Click handlers that parse text into ranges, write them to the current
 * set and roll back with a warning on bad input. Change notifications return through one handler
 * that refills lists and restores per-MS-level text kept in m_TempValues.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization; // For CultureInfo
using System.Threading;
using Agilent.MassSpectrometry.DataAnalysis.Properties;

namespace Agilent.MassSpectrometry.DataAnalysis
{
	/// <summary>
	/// Parameter control for the chromatogram extraction parameter set.
	/// </summary>
	public class MSChromControl : BaseUIParamControl, IParamControl
	{
		/// <summary>
		/// Reference set that is only read after assignment: change icons and their tooltips show
		/// its values, and the error messages of the validating handlers take their limit text from
		/// it.
		/// </summary>
		private PSetExtractChrom    m_OriginalParamSet;
		/// <summary>
		/// The set every handler writes parsed values into. Its ParameterChangedEvent drives the
		/// controls back, and the subscription is made only in the ParameterSets setter, after the
		/// controls are filled.
		/// </summary>
		private PSetExtractChrom    m_CurrentParamSet;
		/// <summary>
		/// True once PartialDataChangeEvent has been fired for a key press in a field without
		/// icons, so later clean key presses don't fire it again. The ParameterSets setter clears
		/// it for each newly bound set.
		/// </summary>
		private bool m_EventRaised;


		/// <summary>
		/// Controls must exist before their Tags are set and their handlers attached, so
		/// InitializeComponent runs first. No parameter set is bound yet; the controls stay empty
		/// until ParameterSets is assigned.
		/// </summary>
		public MSChromControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Tags must be in place before any handler can run, because the shared handlers pick
			// the parameter they edit by reading the sender's Tag.
			AssociateControlsWithParameters();
			EnableEventHandlers();

			// The timer marks how long a fresh warning stays in force: while it runs, validating
			// the same rejected text again cancels the focus change; its Tick only stops it.
			m_Timer.Tick += new EventHandler(m_Timer_Tick);
			
			// One slot, because this control edits exactly one original and current pair; the
			// setter stores that pair in slot 0.
			m_PSets = new PSetReferences[1];

			// Rows are read back by MS level, row 1 for MS1 and row 2 for MS2. Column 0 holds
			// m/z-of-interest text, column 1 scan-segment text and column 2 scan-type text.
			// Starting with the any text means a level switch before any input restores any.
			m_TempValues[0,0] = this.m_AnyStr;
			m_TempValues[0,1] = this.m_AnyStr;
			m_TempValues[0,2] = "";

			m_TempValues[1,0] = this.m_AnyStr;
			m_TempValues[1,1] = this.m_AnyStr;
			m_TempValues[1,2] = "";

            m_TempValues[2, 0] = this.m_AnyStr;
			m_TempValues[2,1] = this.m_AnyStr;
			m_TempValues[2,2] = "";

		}

		#region IParamControl Members

        /// <summary>
        /// Like the other explicit interface members below, this wraps a base-class helper between
        /// a start and a finish trace line; the finally makes the finish line appear even when the
        /// helper throws.
        /// </summary>
        void  IParamControl.ForceValidation()
        {
            try
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

                DoForcedValidation();
            }

            finally
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Finish);
            }
        }

        /// <summary>
		/// Method returns true if the Original and Current parameter instances for all
		/// parameter sets are the same. If not it returns false.
		/// 
		/// </summary>
		bool IParamControl.AreParameterSetsEqual()
		{
            try
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

                return AreAllParameterSetsEqual();
            }
            finally
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Finish);
            }
		}

		/// <summary>
		/// Rebuilds the panel only when SetParameterSetsToDefault reports success. Choice lists are
		/// refilled before PopulateUIControl because that method selects items by their display
		/// string, which only matches items already in a list.
		/// </summary>
		void IParamControl.Default()
		{
            try
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

                if (SetParameterSetsToDefault())
                {
                    SetMSLevelFilter(m_CurrentParamSet);
                    SetMSScanType(m_CurrentParamSet);
                    SetIonPolarity(m_CurrentParamSet);
                    SetMzOfInterest(m_CurrentParamSet);

                    // ResetErrorState runs after population and before validation, so icons from
                    // the previous values are cleared and ValidateCurrentParameterSet sets only
                    // the ones the defaults still deserve.
                    PopulateUIControl(m_CurrentParamSet);
                    CheckForChangesAndSetIcon();
                    ResetErrorState();
                    ValidateCurrentParameterSet();
                }
            }
            finally
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Finish);
            }
		}

		/// <summary>
		/// Returns the message stored by CheckValidation for the last failing parameter it checked.
		/// ResetErrorState does not clear it, so it keeps the last message after the set becomes
		/// valid again.
		/// </summary>
		string IParamControl.ErrorMessage
		{
			get
			{
				return m_ErrorInfo;
			}
		}

		bool IParamControl.IsCurrentSetValid()
		{
            try
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

                return AreCurrentSetsValid();
            }
            finally
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Finish);
            }
		}

		/// <summary>
		/// Same refresh sequence as Default, gated on ResetUIControl returning true instead.
		/// </summary>
		void IParamControl.Reset()
		{
            try
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

                if (ResetUIControl())
                {
                    SetMSLevelFilter(m_CurrentParamSet);
                    SetMSScanType(m_CurrentParamSet);
                    SetIonPolarity(m_CurrentParamSet);
                    SetMzOfInterest(m_CurrentParamSet);

                    // Lists first, then values, for the same reason as in Default: items must be
                    // present before they can be selected by text.
                    PopulateUIControl(m_CurrentParamSet);
                    CheckForChangesAndSetIcon();
                    ResetErrorState();
                    ValidateCurrentParameterSet();
                }
            }
            finally
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Finish);
            }

		}

		/// <summary>
		/// The getter returns the stored pair array; the setter binds the control to the first
		/// usable pair it is given.
		/// </summary>
		PSetReferences[]  IParamControl.ParameterSets
		{
			get
			{
				return(m_PSets);
			}
			set
			{
				// A null assignment is ignored and leaves the current binding and subscription as
				// they were.
				if  (null != value)
				{
					PSetExtractChrom psetOriginal = null;
					PSetExtractChrom psetCurrent  = null;
					// Takes the first entry whose original and current sets are both
					// PSetExtractChrom; the return below ends the loop, so later entries are
					// ignored. When no entry matches, nothing changes at all.
					foreach  (PSetReferences psetReferences in value)
					{
						psetOriginal = psetReferences.OriginalPSet as PSetExtractChrom;
						if (null != psetOriginal)
						{
							psetCurrent = psetReferences.CurrentPSet as PSetExtractChrom;
							if (null != psetCurrent)
							{
								this.m_OriginalParamSet = psetOriginal;
								// The previous set stops driving this control; removing keeps a single
								// subscription when the same set is assigned twice. Removing a handler
								// that was never added does nothing.
								if (null != this.m_CurrentParamSet)
									this.m_CurrentParamSet.ParameterChangedEvent -= new ParameterChangedEventHandler(m_CurrentParamSet_ParameterChangedEvent);
								this.m_CurrentParamSet  = psetCurrent;
								// Slot 0 mirrors the accepted sets so the getter returns exactly
								// what the control now edits.
								this.m_PSets[0].OriginalPSet = this.m_OriginalParamSet;
								this.m_PSets[0].CurrentPSet  = this.m_CurrentParamSet;
								
								// Labels, then choice lists, then values: PopulateUIControl
								// selects enum items by display string, so the lists must already
								// hold them.
								DisplayLabels();
								SetMSLevelFilter(m_CurrentParamSet);
								SetMSScanType(m_CurrentParamSet);
								SetIonPolarity(m_CurrentParamSet);
								SetMzOfInterest(m_CurrentParamSet);


								PopulateUIControl(m_CurrentParamSet);
								// Change icons are set before validation so a value that is both
								// changed and invalid ends up showing the error icon set last.
								CheckForChangesAndSetIcon();
								ValidateCurrentParameterSet();

								// Each newly bound set starts with no partial-data event raised,
								// so the first key press after binding fires it again.
								m_EventRaised = false;
								// Subscribing only after the controls are filled keeps the writes
								// made during filling, such as the validator run by
								// SetMzOfInterest, from coming back through the change handler.
								m_CurrentParamSet.ParameterChangedEvent += new ParameterChangedEventHandler(m_CurrentParamSet_ParameterChangedEvent);
								
								return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// When false, every icon and tooltip write guarded by this flag is skipped and the
		/// validating handlers don't cancel focus changes; rollback of rejected text in their catch
		/// blocks still happens.
		/// </summary>
		bool IParamControl.ShowErrorProviderIcons
		{
			get
			{
				return m_ShowErrorProviderIcons;
			}
			set
			{
				m_ShowErrorProviderIcons = value;
            }
        }

        /// <summary>
        /// Raised from key presses in the mass-range, m/z-of-interest and charge-state fields; see
        /// ThrowPartialDataChangeEvent for when it fires.
        /// </summary>
        public event ParamControlPartialDataEventHandler PartialDataChangeEvent;

        #endregion

        #region Initialization Methods

        /// <summary>
		/// Associates each control and label with the usage key of the
		/// parameter it represents by storing the key in its Tag.
		/// </summary>
		private void AssociateControlsWithParameters()
		{
			// Each label and its input control carry the same usage key, which DisplayLabels,
			// validation and the change handler use to find the parameter.
			m_LabelMSLevel.Tag = PSetExtractChrom.KeyMSLevelFilter;
			m_LabelScanType.Tag = PSetExtractChrom.KeyMSScanType;
			m_LabelIonPolarity.Tag = PSetExtractChrom.KeyIonPolarity;
			m_LabelMassRange.Tag = PSetExtractChrom.KeyIncludeMassRange;
			m_LabelMZOfInterest.Tag = PSetExtractChrom.KeyMzOfInterestFilter;
			
			// Several controls share a key: the transition combo shares the m/z-of-interest key
			// and the SIM-ion combo shares the include-mass-range key. The m/z-of-interest combo's
			// Tag is later switched to the scan-segment key, so its Tag, not its name, decides
			// which parameter handlers edit.
			m_ComboScanType.Tag = PSetExtractChrom.KeyMSScanType;
			m_TextMassRange.Tag = PSetExtractChrom.KeyIncludeMassRange;
			m_ComboMzOfInterest.Tag = PSetExtractChrom.KeyMzOfInterestFilter;
			m_CheckBoxMergeMasses.Tag = PSetExtractChrom.KeySingleChromatogram;
			m_ComboMSLevel.Tag = PSetExtractChrom.KeyMSLevelFilter;
			m_ComboIonPolarity.Tag = PSetExtractChrom.KeyIonPolarity;
			m_ChkBoxDoCycleSum.Tag = PSetExtractChrom.KeyDoCycleSum;
			m_ComboTransition.Tag = PSetExtractChrom.KeyMzOfInterestFilter;
			m_comboSimIons.Tag = PSetExtractChrom.KeyIncludeMassRange;
			m_labelChargeStateLimit.Tag = PSetExtractChrom.KeyChargeStateLimit;
			m_textChargeStateLimits.Tag = PSetExtractChrom.KeyChargeStateLimit;

		}

		/// <summary>
		/// Sets the label texts from the display names of the parameters.
		/// The cycle sum checkbox text comes from the resource file.
		/// </summary>
		private void DisplayLabels()
		{
			// Needs m_CurrentParamSet to be assigned; it is called from the ParameterSets setter
			// right after the set is stored.
			m_LabelMSLevel.Text    = m_CurrentParamSet[PSetExtractChrom.KeyMSLevelFilter].DisplayName;
			m_LabelScanType.Text      = m_CurrentParamSet[PSetExtractChrom.KeyMSScanType].DisplayName;
			m_LabelIonPolarity.Text      = m_CurrentParamSet[PSetExtractChrom.KeyIonPolarity].DisplayName;
			m_LabelMZOfInterest.Text      = m_CurrentParamSet[PSetExtractChrom.KeyMzOfInterestFilter].DisplayName;
			m_LabelMassRange.Text	  = m_CurrentParamSet[PSetExtractChrom.KeyIncludeMassRange].DisplayName;
		
			m_CheckBoxMergeMasses.Text   = m_CurrentParamSet[PSetExtractChrom.KeySingleChromatogram].DisplayName;
			m_labelChargeStateLimit.Text = m_CurrentParamSet[PSetExtractChrom.KeyChargeStateLimit].DisplayName;

			m_ChkBoxDoCycleSum.Text		= Properties.Resources.MSChromControl_DoCycleSum;
		}

		/// <summary>
		/// This method populates the ComboBox with the choice for scan types.
		/// It uses the value choices of the scan type parameter.
		/// </summary>
		private void SetMSScanType(PSetExtractChrom paramSet)
		{
            try
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

                // The parameter at this key must be an EnumParameter<MSScanType>; the result is
                // used without a null check.
                EnumParameter<MSScanType> parameter = paramSet[PSetExtractChrom.KeyMSScanType] as EnumParameter<MSScanType>;
                // When choices are not restricted the list is left untouched and keeps whatever
                // items it held before.
                if (parameter.RestrictValueToChoices)
                {
                    MSScanType[] choices = parameter.ValueChoices;

                    m_ComboScanType.Items.Clear();
                    // Item order equals ValueChoices order. OnComboEnumValueChange relies on this
                    // by indexing ValueChoices with the combo's SelectedIndex, so items must not
                    // be sorted or filtered here.
                    for (int i = 0; i < choices.Length; i++)
                    {
                        m_ComboScanType.Items.Add(BaseUtilities.GetEnumString(choices[i], DataValueType.Undefined, StringType.DisplayName, StringCasing.TitleCase, true));
                    }
                }
            }
            finally
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Finish);
            }
		}

		/// <summary>
		/// This method populates the ComboBox with the choice for MS Level filter 
		/// It uses the value choices of the MS level parameter.
		/// </summary>
		private void SetMSLevelFilter(PSetExtractChrom paramSet)
		{
            try
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

                // Same contract as SetMSScanType: the parameter must be an EnumParameter<MSLevel>,
                // and item order must match ValueChoices.
                EnumParameter<MSLevel> parameter = paramSet[PSetExtractChrom.KeyMSLevelFilter] as EnumParameter<MSLevel>;
                if (parameter.RestrictValueToChoices)
                {
                    MSLevel[] choices = parameter.ValueChoices;

                    m_ComboMSLevel.Items.Clear();
                    for (int i = 0; i < choices.Length; i++)
                    {
                        // Short display name in upper case; PopulateUIControl, the change handler
                        // and CheckForChangesAndSetIcon build the same string to find this item,
                        // so all four calls must format alike.
                        m_ComboMSLevel.Items.Add(BaseUtilities.GetEnumString(choices[i], DataValueType.Undefined, StringType.ShortDisplayName, StringCasing.Uppercase, true));
                    }
                }
            }
            finally
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Finish);
            }
		}

		/// <summary>
		/// This method populates the ComboBox with the choice for Ion Polarity.
		/// It uses the value choices of the ion polarity parameter.
		/// </summary>
		private void SetIonPolarity(PSetExtractChrom paramSet)
		{
            try
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

                EnumParameter<IonPolarity> parameter = paramSet[PSetExtractChrom.KeyIonPolarity] as EnumParameter<IonPolarity>;
                // A parameter that is not applicable only disables the combo and clears its icons;
                // its items and selection stay as they were.
                if (false == parameter.Applicable)
                {
                    m_ComboIonPolarity.Enabled = false;
                    ClearIcons(m_ComboIonPolarity);
                }
                else
                {
                    m_ComboIonPolarity.Enabled = true;

                    if (parameter.RestrictValueToChoices)
                    {
                        IonPolarity[] choices = parameter.ValueChoices;

                        m_ComboIonPolarity.Items.Clear();
                        for (int i = 0; i < choices.Length; i++)
                        {
                            // Title-case display names; the same formatting is used wherever an
                            // ion polarity item is selected by text.
                            m_ComboIonPolarity.Items.Add(BaseUtilities.GetEnumString(choices[i], DataValueType.Undefined, StringType.DisplayName, StringCasing.TitleCase, true));
                        }
                    }
                }
            }
            finally
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Finish);
            }
		}

        // Bubble Sort
        // The data we operate on is not very large in practical situations.
        private void Sort(double[] values)
        {
            // In-place ascending bubble sort; an empty array skips the loops. Equal neighbours are
            // swapped too, which doesn't matter for plain doubles. Example: {3, 1, 2} becomes {1,
            // 3, 2} at the first comparison and {1, 2, 3} at the second; the pass for i = 1 then
            // finds nothing to swap.
            for (int i = values.Length - 1; i >= 0; i--)
            {
                for (int j = 1; j <= i; j++)
                {
                    if (values[j - 1] >= values[j])
                    {
                        double temp = values[j - 1];
                        values[j - 1] = values[j];
                        values[j] = temp;
                    }
                }
            }
        }

        /// <summary>
        /// This method populates the ComboBox with the choice for MZ of Interest.
        /// It adds the sorted suggestions of the parameter set, formatted with the
        /// precision of the parameter, to the combo box drop down.
        /// If the parameter is not applicable the combo box is disabled and
        /// validated with the "any" value.
        /// </summary>
        private void SetMzOfInterest(PSetExtractChrom paramSet)
        {
            try
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

                // Runs only while the combo stands for the m/z-of-interest filter; when its Tag
                // holds the scan-segment key the list belongs to SetScanSegments and is left
                // alone.
                if (m_ComboMzOfInterest.Tag.ToString() == PSetExtractChrom.KeyMzOfInterestFilter)
                {

                    // The list is cleared up front so a disabled combo carries no stale
                    // suggestions.
                    m_ComboMzOfInterest.Items.Clear();

                    RangeCollectionParameter parameter = paramSet[PSetExtractChrom.KeyMzOfInterestFilter] as RangeCollectionParameter;

                    // A filter that is not applicable shows the any text, and the validator is
                    // called directly so the set receives an empty range collection that matches
                    // the display.
                    if (false == parameter.Applicable)
                    {
                        m_ComboMzOfInterest.Enabled = false;
                        ClearIcons(m_ComboMzOfInterest);
                        m_ComboMzOfInterest.Text = m_AnyStr;
                        // A fresh CancelEventArgs is passed, so any cancel the validator sets is
                        // discarded here; there is no focus change to stop.
                        CancelEventArgs e = new CancelEventArgs();
                        m_ComboMzOfInterest_Validating(m_ComboMzOfInterest, e);
                    }
                    else
                    {
                        m_ComboMzOfInterest.Enabled = true;
                        // The any entry is always the first item, ahead of every suggestion.
                        m_ComboMzOfInterest.Items.Add(m_AnyStr);

                        // A null result means no suggestions, leaving the list with only the any
                        // entry.
                        double[] suggestions = paramSet.GetMzOfInterestSuggestions();
                        if (suggestions != null)
                        {
                            // Sorting the returned array in place gives a drop-down in ascending
                            // m/z order.
                            Sort(suggestions);

                            RangeCollection[] suggestionsColl = new RangeCollection[suggestions.Length];
                            DisplayPrecisionType pType = parameter.Value.PrecisionType;
                            long pDigits = parameter.Value.PrecisionDigits;
                            // Each suggestion becomes one item showing its center, formatted with
                            // the filter's precision type and digits. Width and ppm modes pass the
                            // stored value doubled as the width, so SingleMzWidth 0.5 gives a
                            // width of 1.0 around each center. With an expansion mode outside the
                            // three, no item is added for that suggestion.
                            for (int i = 0; i < suggestions.Length; i++)
                            {
                                suggestionsColl[i] = new RangeCollection();
                                if (paramSet.SingleMzExpansionMode == SingleMzExpansionMode.Width)
                                {
                                    double width = paramSet.SingleMzWidth * 2;
                                    ICenterWidthRange range = new CenterWidthRange(suggestions[i], width);
                                    suggestionsColl[i].Add(range);
                                    m_ComboMzOfInterest.Items.Add(BaseUtilities.FormatDouble(range.Center, pType, pDigits));
                                }
                                else if (paramSet.SingleMzExpansionMode == SingleMzExpansionMode.Ppm)
                                {
                                    double width = paramSet.SinglePpmWidth * 2;
                                    ICenterWidthPpmRange range = new CenterWidthPpmRange(suggestions[i], width);
                                    suggestionsColl[i].Add(range);
                                    m_ComboMzOfInterest.Items.Add(BaseUtilities.FormatDouble(range.Center, pType, pDigits));
                                }
                                else if (paramSet.SingleMzExpansionMode == SingleMzExpansionMode.Asymmetric)
                                {
                                    IAsymmetricRange range = new AsymmetricRange(suggestions[i], paramSet.AsymmetricMzWidthLow, paramSet.AsymmetricMzWidthHigh);
                                    suggestionsColl[i].Add(range);
                                    m_ComboMzOfInterest.Items.Add(BaseUtilities.FormatDouble(range.Center, pType, pDigits));
                                }

                                suggestionsColl[i].InitializeUnitsAndPrecision(paramSet.MzOfInterestFilter.DataUnit,
                                                                               paramSet.MzOfInterestFilter.DataValueType,
                                                                               paramSet.MzOfInterestFilter.PrecisionType,
                                                                               paramSet.MzOfInterestFilter.PrecisionDigits);
                            }
                        }
                    }

                    // The label is restored here because PopulateUIControl and the change handler
                    // switch it to the scan-segment name for plain MS scans.
                    m_LabelMZOfInterest.Text = parameter.DisplayName;
                }
            }
            finally
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Finish);
            }
        }
		#endregion Initialization Methods

		#region GUI Event Handling

		/// <summary>
		/// This method enables the event handlers of the controls.
		/// </summary>
		private void EnableEventHandlers()
		{
			// Must stay symmetric with DisableEventHandlers: each subscription here has a matching
			// removal there, otherwise a handler would be attached twice after a populate cycle
			// and run twice per event.
			m_ComboScanType.SelectedIndexChanged += new System.EventHandler(this.OnComboEnumValueChange);
			m_ComboMzOfInterest.Validating += new System.ComponentModel.CancelEventHandler(this.m_ComboMzOfInterest_Validating);
            // Picking from the list validates at once, without waiting for the combo to lose
            // focus.
            m_ComboMzOfInterest.SelectedIndexChanged += new EventHandler(m_ComboMzOfInterest_SelectedIndexChanged);
			m_TextMassRange.Validating += new System.ComponentModel.CancelEventHandler(m_TextMassRange_Validating);
			m_ComboIonPolarity.SelectedIndexChanged += new System.EventHandler(this.OnComboEnumValueChange);
			m_ComboMSLevel.SelectedIndexChanged += new System.EventHandler(this.OnComboEnumValueChange);
			m_CheckBoxMergeMasses.Click += new System.EventHandler(this.m_CheckBoxMergeMasses_Click);
			m_ChkBoxDoCycleSum.Click += new EventHandler(m_ChkBoxDoCycleSum_Click);
			// Key presses in the three free-text fields share one handler that clears stale icons
			// and raises PartialDataChangeEvent.
			m_TextMassRange.KeyPress += new KeyPressEventHandler(ThrowPartialDataChangeEvent);
			m_ComboMzOfInterest.KeyPress += new KeyPressEventHandler(ThrowPartialDataChangeEvent);
			m_ComboTransition.Validating += new CancelEventHandler(m_ComboTransition_Validating);
			m_ComboTransition.SelectedIndexChanged += new EventHandler(m_ComboTransition_SelectedIndexChanged);
			
			m_comboSimIons.Validating += new CancelEventHandler(m_comboSimIons_Validating);
			m_comboSimIons.SelectedIndexChanged += new EventHandler(m_comboSimIons_SelectedIndexChanged);

			m_textChargeStateLimits.KeyPress += new KeyPressEventHandler(ThrowPartialDataChangeEvent);
			m_textChargeStateLimits.Validating += new CancelEventHandler(m_textChargeStateLimits_Validating);
		}

		/// <summary>
		/// This method disables event handlers for changes due to certain events.
		/// 
		/// </summary>
		private void DisableEventHandlers()
		{
			// Called at the start of PopulateUIControl so selections it sets programmatically
			// don't run handlers that would write back into the set. Removing a delegate that is
			// not attached has no effect.
			m_ComboScanType.SelectedIndexChanged -= new System.EventHandler(this.OnComboEnumValueChange);
			m_ComboMzOfInterest.Validating -= new System.ComponentModel.CancelEventHandler(this.m_ComboMzOfInterest_Validating);
            m_ComboMzOfInterest.SelectedIndexChanged -= new EventHandler(m_ComboMzOfInterest_SelectedIndexChanged);
			m_TextMassRange.Validating -= new System.ComponentModel.CancelEventHandler(m_TextMassRange_Validating);
			m_ComboIonPolarity.SelectedIndexChanged -= new System.EventHandler(this.OnComboEnumValueChange);
			m_ComboMSLevel.SelectedIndexChanged -= new System.EventHandler(this.OnComboEnumValueChange);
			m_CheckBoxMergeMasses.Click -= new System.EventHandler(this.m_CheckBoxMergeMasses_Click);
			m_ChkBoxDoCycleSum.Click -= new EventHandler(m_ChkBoxDoCycleSum_Click);
			m_TextMassRange.KeyPress -= new KeyPressEventHandler(ThrowPartialDataChangeEvent);
			m_ComboMzOfInterest.KeyPress -= new KeyPressEventHandler(ThrowPartialDataChangeEvent);
			m_ComboTransition.Validating -=new CancelEventHandler(m_ComboTransition_Validating);
			m_ComboTransition.SelectedIndexChanged -= new EventHandler(m_ComboTransition_SelectedIndexChanged);
			m_comboSimIons.Validating -=new CancelEventHandler(m_comboSimIons_Validating);
			m_comboSimIons.SelectedIndexChanged -= new EventHandler(m_comboSimIons_SelectedIndexChanged);
			m_textChargeStateLimits.KeyPress -= new KeyPressEventHandler(ThrowPartialDataChangeEvent);
			m_textChargeStateLimits.Validating -= new CancelEventHandler(m_textChargeStateLimits_Validating);
			
		}

		/// <summary>
		/// This method creates a transition string from two double values depending 
		/// on extended flag. 
		/// </summary>
		private string CreateTransitionStr(double precursorMz, double productMz, bool extended)
		{
			// Precursor text uses the m/z-of-interest filter's precision and product text the
			// include-mass-range precision, joined by the arrow. Extended adds three digits to
			// each, so a filter with 2 precision digits is formatted with 5.
			string transitionStr = "";
			DisplayPrecisionType pType = m_CurrentParamSet.MzOfInterestFilter.PrecisionType;
			long pDigits = m_CurrentParamSet.MzOfInterestFilter.PrecisionDigits;
			
			// The extended form is used for change tooltips, where the original value is shown
			// with more digits than the list items.
			if (extended)
				pDigits = pDigits + 3;

			transitionStr = BaseUtilities.FormatDouble(precursorMz, pType, pDigits);
			transitionStr += "->";

			pType = m_CurrentParamSet.IncludeMassRanges.PrecisionType;
			pDigits = m_CurrentParamSet.IncludeMassRanges.PrecisionDigits;
			
			if (extended)
				pDigits = pDigits + 3;

			transitionStr += BaseUtilities.FormatDouble(productMz, pType, pDigits);

			return transitionStr;
		}

		/// <summary>
		/// This method sorts transition ranges before being added to combobox.
		/// </summary>
		private void SortTransitions(IRange[] ranges)
		{
			for(int n=0;n< ranges.Length; n++)
			{
				for(int j=n;j< ranges.Length;j++)
				{
					if (false == ranges[n].IsEmpty() && false == ranges[j].IsEmpty())
					{
						if(ranges[n].Start > ranges[j].Start)
						{	
							IRange temp = ranges[n];
							ranges[n] = ranges[j];
							ranges[j] = temp;
						}
						else if (ranges[n].Start == ranges[j].Start && ranges[n].End > ranges[j].End)
						{	
							IRange temp = ranges[n];
							ranges[n] = ranges[j];
							ranges[j] = temp;
						}
					}
				}
			}
		}

		/// <summary>
		/// This method populates the transitions combobox.
		/// </summary>
		private void FillTransitions(PSetExtractChrom paramSet)
		{
			// The all entry is always first; then each non-empty transition appears as precursor
			// Start and product End, in sorted order.
			m_ComboTransition.Items.Clear();
			m_ComboTransition.Items.Add(m_AllStr);
			if(paramSet.GetTransitions() != null)
			{
				IRange[] ranges = paramSet.GetTransitions();
				SortTransitions(ranges);
				for(int i = 0; i < ranges.Length; i++)
				{
					if (false == ranges[i].IsEmpty())
					{
						string transitionStr = CreateTransitionStr(ranges[i].Start, ranges[i].End, false);
						m_ComboTransition.Items.Add(transitionStr);
					}
				}
			}
			// The shown text is derived from the current set's filters, not picked from the list,
			// so it can show a transition that is not among the items.
			m_ComboTransition.Text = GetTransitionParameterStr(paramSet.MzOfInterestFilter, paramSet.IncludeMassRanges, 
															  false, paramSet.SingleMzExpansionMode, paramSet.ExtractOneChromatogramPerScanSegment);
		}

		/// <summary>
		/// This method fills range collection from given center value.
		/// </summary>
		private void FillRangeCollFromValue(double center, RangeCollection rangeColl)
		{
			// Builds one range around center using the current set's expansion mode; width and ppm
			// modes double the stored value for the width. With any other mode nothing is added
			// and the collection stays empty.
			SingleMzExpansionMode expansionMode = m_CurrentParamSet.SingleMzExpansionMode;
			if(expansionMode == SingleMzExpansionMode.Width)
			{
				ICenterWidthRange range = new CenterWidthRange(center, m_CurrentParamSet.SingleMzWidth*2);
				rangeColl.Add(range);
			}
			else if (expansionMode == SingleMzExpansionMode.Ppm)
			{
				ICenterWidthPpmRange range = new CenterWidthPpmRange(center, m_CurrentParamSet.SinglePpmWidth*2);
				rangeColl.Add(range);
			}
			else if (expansionMode == SingleMzExpansionMode.Asymmetric)
			{
				IAsymmetricRange range = new AsymmetricRange(center, m_CurrentParamSet.AsymmetricMzWidthLow, m_CurrentParamSet.AsymmetricMzWidthHigh);
				rangeColl.Add(range);
			}
		}

		/// <summary>
		/// This method fills parameter set based on user string passed.
		/// </summary>
		private void FillParamsFromTransStr(string str)
		{
			// The all text empties both filters but keeps their units and precision, turns on one
			// chromatogram per scan segment and switches cycle sum off, both in the set and on the
			// checkbox.
			RangeCollection mzOfInterestColl = new RangeCollection();
			RangeCollection includeMassRangeColl = new RangeCollection();
			
			if(str == m_AllStr)
			{
				mzOfInterestColl.InitializeUnitsAndPrecision(m_CurrentParamSet.MzOfInterestFilter.DataUnit,
												 m_CurrentParamSet.MzOfInterestFilter.DataValueType,
												 m_CurrentParamSet.MzOfInterestFilter.PrecisionType,
												 m_CurrentParamSet.MzOfInterestFilter.PrecisionDigits);
				includeMassRangeColl.InitializeUnitsAndPrecision(m_CurrentParamSet.IncludeMassRanges.DataUnit,
												 m_CurrentParamSet.IncludeMassRanges.DataValueType,
												 m_CurrentParamSet.IncludeMassRanges.PrecisionType,
												 m_CurrentParamSet.IncludeMassRanges.PrecisionDigits);
				m_CurrentParamSet.MzOfInterestFilter = mzOfInterestColl;
				m_CurrentParamSet.IncludeMassRanges = includeMassRangeColl;
				if(str == m_AllStr)
				{
					m_CurrentParamSet.ExtractOneChromatogramPerScanSegment = true;
					m_CurrentParamSet.DoCycleSum = false;
					m_ChkBoxDoCycleSum.Checked = false;
				}
			}
			else
			{
				// Splits at the first arrow or dash into at most two parts; the arrow is listed
				// first, so "500.2->200.1" gives "500.2" and "200.1". Text without a separator
				// yields one token, and reading tokens[1] then throws, which the transition
				// validator catches and rolls back.
				string[] tokens = str.Split(new string[] { "->", "-" }, 2, StringSplitOptions.None);
				// Numbers are parsed with the current UI culture, as the list items were
				// formatted; a bad number throws FormatException before the set is touched.
				double val = Convert.ToDouble(tokens[0], CultureInfo.CurrentUICulture);
				FillRangeCollFromValue(val, mzOfInterestColl);
				val = Convert.ToDouble(tokens[1], CultureInfo.CurrentUICulture);
				FillRangeCollFromValue(val, includeMassRangeColl);
				
				// Units and precision are copied from the set's present filters onto the new
				// collections before they replace them.
				mzOfInterestColl.InitializeUnitsAndPrecision(m_CurrentParamSet.MzOfInterestFilter.DataUnit,
												 m_CurrentParamSet.MzOfInterestFilter.DataValueType,
												 m_CurrentParamSet.MzOfInterestFilter.PrecisionType,
												 m_CurrentParamSet.MzOfInterestFilter.PrecisionDigits);
				includeMassRangeColl.InitializeUnitsAndPrecision(m_CurrentParamSet.IncludeMassRanges.DataUnit,
												 m_CurrentParamSet.IncludeMassRanges.DataValueType,
												 m_CurrentParamSet.IncludeMassRanges.PrecisionType,
												 m_CurrentParamSet.IncludeMassRanges.PrecisionDigits);
				m_CurrentParamSet.MzOfInterestFilter = mzOfInterestColl;
				m_CurrentParamSet.IncludeMassRanges = includeMassRangeColl;
				
				// A specific transition means one chromatogram overall, so the per-segment flag
				// and cycle sum are both switched off.
				m_CurrentParamSet.ExtractOneChromatogramPerScanSegment = false;
				m_CurrentParamSet.DoCycleSum = false;
				m_ChkBoxDoCycleSum.Checked = false;
			}
		}

		/// <summary>
		/// This method returns a sim ion string from range passed.
		/// </summary>
		private string GetSimIonsStr(RangeCollection rangeColl, SingleMzExpansionMode expansionMode)
		{
			// An empty collection, or one whose first range yields no center, reads as the all
			// text. Otherwise the center is formatted with ToString and the current UI culture,
			// the same way FillSimIons formats its items, so a center equal to a suggestion gives
			// that item's text.
			string str = "";
			if(rangeColl.IsEmpty())
			{
				str = m_AllStr;
			}
			else
			{
				bool success = false;
				double val = GetCenterValFromRangeColl(rangeColl, expansionMode, out success);
				if(success)
				{
					str = val.ToString(CultureInfo.CurrentUICulture);
				}
				else
				{
					str = m_AllStr;
				}
			}
			return str;
		}

		/// <summary>
		/// This method fill the the sim ions combo box with suggestions.
		/// </summary>
		private void FillSimIons(PSetExtractChrom paramSet)
		{
			// The all entry is always first, followed by each SIM ion from the set in the order it
			// returns them.
			m_comboSimIons.Items.Clear();
			m_comboSimIons.Items.Add(m_AllStr);
			if(paramSet.GetSimIons() != null)
			{
				double[] sugg =  paramSet.GetSimIons();
				for(int i = 0; i < sugg.Length; i++)
				{
					m_comboSimIons.Items.Add(sugg[i].ToString(CultureInfo.CurrentUICulture));
				}
			}
			m_comboSimIons.Text = GetSimIonsStr(paramSet.IncludeMassRanges, paramSet.SingleMzExpansionMode);
		}

		/// <summary>
		/// This method fills the paraset with sim ions based on string passed.
		/// </summary>
		private void FillParamFromSimIonsStr(string str)
		{
			// Like FillParamsFromTransStr but for the include-mass-range filter alone: all empties
			// it, and a number becomes a single range around it.
			RangeCollection coll = new RangeCollection();
			if(str == m_AllStr)
			{
				coll.InitializeUnitsAndPrecision(m_CurrentParamSet.IncludeMassRanges.DataUnit,
												 m_CurrentParamSet.IncludeMassRanges.DataValueType,
												 m_CurrentParamSet.IncludeMassRanges.PrecisionType,
												 m_CurrentParamSet.IncludeMassRanges.PrecisionDigits);
				m_CurrentParamSet.IncludeMassRanges = coll;
				if(str == m_AllStr)
				{
					m_CurrentParamSet.ExtractOneChromatogramPerScanSegment = true;
					m_CurrentParamSet.DoCycleSum = false;
					m_ChkBoxDoCycleSum.Checked = false;
				}
			}
			else
			{
				// A text that is not a number throws FormatException, which
				// m_comboSimIons_Validating catches before the set is changed.
				double val = Convert.ToDouble(str, CultureInfo.CurrentUICulture);
				FillRangeCollFromValue(val, coll);
				coll.InitializeUnitsAndPrecision(m_CurrentParamSet.IncludeMassRanges.DataUnit,
												 m_CurrentParamSet.IncludeMassRanges.DataValueType,
												 m_CurrentParamSet.IncludeMassRanges.PrecisionType,
												 m_CurrentParamSet.IncludeMassRanges.PrecisionDigits);
				m_CurrentParamSet.IncludeMassRanges = coll;
				m_CurrentParamSet.ExtractOneChromatogramPerScanSegment = false;
				m_CurrentParamSet.DoCycleSum = false;
				m_ChkBoxDoCycleSum.Checked = false;
			}
		}

		/// <summary>
		/// This method does some internal maintenance while the scan segment combo is being populated.
		/// </summary>
		private void UpdateScanSegments(IRange range)
		{
			// Stores the given range only when the file reports more than one scan method number
			// and the range's Min and Max lie within their lowest and highest values; every other
			// case, including an empty range or no file information, stores an empty MinMaxRange.
			// Example: method numbers {1, 3, 2} give bounds 1 to 3, so 2-3 is kept and 2-5 is not.
			IRange anyRange = new MinMaxRange();
			// Units and precision come from the set's present scan segment, so a stored range
			// keeps the same units as before.
			AssignUnitsAndPrecision(range, m_CurrentParamSet.ScanSegmentNumber);

			if(m_CurrentParamSet.FileInformation != null && false == range.IsEmpty())
			{
				if(m_CurrentParamSet.FileInformation.MSScanFileInformation != null)
				{
					int[] scanMethodNums = m_CurrentParamSet.FileInformation.MSScanFileInformation.ScanMethodNumbers;
					if(scanMethodNums.Length > 1)
					{
						// Min and max start from the first and last elements and the loop compares
						// the rest, so the bounds hold even for unsorted method numbers.
						int min = scanMethodNums[0];
						int max = scanMethodNums[scanMethodNums.Length - 1];
						for(int i = 1; i < scanMethodNums.Length; i++)
						{
							if(scanMethodNums[i] < min)
								min = scanMethodNums[i];
							if(scanMethodNums[i] > max)
								max = scanMethodNums[i];
						}
						
						// The range is always built by CreateScanSegmentRange, which returns
						// MinMaxRange instances, so this cast finds one.
						MinMaxRange mmRange = range as MinMaxRange;
						if(mmRange.Min >= min && mmRange.Max <= max)
						{
							m_CurrentParamSet.ScanSegmentNumber = range;
						}
						else
						{
							m_CurrentParamSet.ScanSegmentNumber = anyRange;
						}
					}
					else
					{
						m_CurrentParamSet.ScanSegmentNumber = anyRange;
					}
				}
				else
				{
					m_CurrentParamSet.ScanSegmentNumber = anyRange;
				}
			}
			else
			{
				m_CurrentParamSet.ScanSegmentNumber = anyRange;
			}

			// Updates the per-level memory: MS2 scan-segment text always goes back to any, while
			// MS1 keeps the text of what was just stored.
			if (m_CurrentParamSet.MSLevelFilter == MSLevel.MS2)
			{
				m_TempValues[2,1] = m_AnyStr;
			}
			else if(m_CurrentParamSet.MSLevelFilter == MSLevel.MS1)
			{
				m_TempValues[1,1] = GetScanSegmentStr(m_CurrentParamSet.ScanSegmentNumber, m_CurrentParamSet.ExtractOneChromatogramPerScanSegment, false);
			}
		}

		/// <summary>
		/// This method populates the Scan Segments combo box.
		/// </summary>
		private void SetScanSegments(PSetExtractChrom paramSet)
		{
			// Reuses the m/z-of-interest combo as a scan-segment selector: any first, then all and
			// each method number when the file has more than one. Without file information the
			// list is any and all and stays enabled.
			m_ComboMzOfInterest.Enabled = true;
			m_ComboMzOfInterest.Items.Clear();

			m_ComboMzOfInterest.Items.Add(m_AnyStr);
			
			if(paramSet.FileInformation != null)
			{
				if(paramSet.FileInformation.MSScanFileInformation != null)
				{
					int[] scanMethodNums = paramSet.FileInformation.MSScanFileInformation.ScanMethodNumbers;
					if(scanMethodNums.Length > 1)
					{
						m_ComboMzOfInterest.Items.Add(m_AllStr);
						for(int i = 0; i < scanMethodNums.Length; i++)
						{
							// Method numbers are added as int objects; the combo shows their
							// ToString form, which is also what the validator later parses.
							m_ComboMzOfInterest.Items.Add(scanMethodNums[i]);
						}
					}
					else
					{
						// With one method number or none there is nothing to choose, so the combo
						// is disabled and forced to any or all per the
						// one-chromatogram-per-segment flag, and the validator writes that choice
						// back.
						m_ComboMzOfInterest.Enabled = false;
						if(false == paramSet.ExtractOneChromatogramPerScanSegment)
						{
							m_ComboMzOfInterest.Text = m_AnyStr;
						}
						else
						{
							m_ComboMzOfInterest.Text = m_AllStr;
						}

						CancelEventArgs e = new CancelEventArgs();
						m_ComboMzOfInterest_Validating(m_ComboMzOfInterest, e);
					}
				}
				else
				{
					m_ComboMzOfInterest.Items.Add(m_AllStr);
				}
			}
			else
			{
				m_ComboMzOfInterest.Items.Add(m_AllStr);
			}

			// For MS1 and MS2 the final text comes from the per-level memory, overriding the
			// forced text above; other levels show the set's own scan segment.
			if(m_CurrentParamSet.MSLevelFilter == MSLevel.MS2)
			{
				m_ComboMzOfInterest.Text = m_TempValues[2,1];
			}
			else if(m_CurrentParamSet.MSLevelFilter == MSLevel.MS1)
			{
				m_ComboMzOfInterest.Text = m_TempValues[1,1];
			}
			else
			{
				m_ComboMzOfInterest.Text = GetScanSegmentStr(paramSet.ScanSegmentNumber, paramSet.ExtractOneChromatogramPerScanSegment, false);
			}			
		}

		/// <summary>
		/// This method shows or hides the cycle sum checkbox depending on the scan type,
		/// the scan segment selection and the chromatogram type.
		/// </summary>
		private void SetCycleSumChkBox(PSetExtractChrom paramSet)
		{
			// For plain MS scans the checkbox is visible only while the scan segment reads any;
			// for other scan types visibility is left as the caller set it. The SIM and MRM check
			// comes last so those types always hide it.
			if(paramSet.MSScanTypeFilter == MSScanType.MS)
			{
				if(m_ComboMzOfInterest.Text == m_AnyStr)
				{
					m_ChkBoxDoCycleSum.Visible = true;
				}
				else
				{
					m_ChkBoxDoCycleSum.Visible = false;
				}
			}

			if(m_CurrentParamSet.ChromatogramType == ChromType.SIMIonChrom || m_CurrentParamSet.ChromatogramType == ChromType.MRMChrom)
			{
				m_ChkBoxDoCycleSum.Visible = false;
			}
		}

		/// <summary>
		/// This method sets the visibility of the cycle sum checkbox and the applicability
		/// of the cycle sum parameter depending on the file information.
		/// </summary>
		private void SetDoCycleSumOption(PSetExtractChrom paramSet)
		{
			// Cycle sum is offered and made applicable unless file information is present and
			// reports no fixed-cycle-length data; missing file or scan information counts as
			// allowing it.
			if(paramSet.FileInformation != null)
			{
				if(paramSet.FileInformation.MSScanFileInformation != null)
				{
					if(paramSet.FileInformation.MSScanFileInformation.IsFixedCycleLengthDataPresent())
					{
						m_ChkBoxDoCycleSum.Visible = true;
						SetCycleSumChkBox(paramSet);
						paramSet[PSetExtractChrom.KeyDoCycleSum].Applicable = true;
					}
					else
					{
						m_ChkBoxDoCycleSum.Visible = false;
						paramSet[PSetExtractChrom.KeyDoCycleSum].Applicable = false;
					}
				}
				else
				{
					m_ChkBoxDoCycleSum.Visible = true;
					SetCycleSumChkBox(paramSet);
					paramSet[PSetExtractChrom.KeyDoCycleSum].Applicable = true;
				}
			}
			else
			{
				m_ChkBoxDoCycleSum.Visible = true;
				SetCycleSumChkBox(paramSet);
				paramSet[PSetExtractChrom.KeyDoCycleSum].Applicable = true;
			}			
		}
		/// <summary>
		/// This method populates the UIControl from the parameter set.
		/// It uses BaseUtilities to get the text value for the enum combo boxes
		/// and shows or hides the controls depending on the chromatogram type.
		/// Event handlers are disabled while the controls are populated.
		/// </summary>
		private void PopulateUIControl(PSetExtractChrom paramSet)
		{
            try
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

                // Handlers are detached for the whole fill so programmatic selections don't write
                // back into the set mid-way.
                DisableEventHandlers();

                if (paramSet != null)
                {
                    // Mass-range text is filled first because the per-type remembered mass-range
                    // strings below copy it from the box.
                    m_TextMassRange.Text = paramSet.IncludeMassRanges.ValueString(0, false);

                    m_ComboScanType.SelectedItem = BaseUtilities.GetEnumString(paramSet.MSScanTypeFilter, DataValueType.Undefined, StringType.DisplayName, StringCasing.TitleCase, true);
                    // The scan-type text is remembered for the current MS level so a later level
                    // switch can restore it.
                    if (paramSet.MSLevelFilter == MSLevel.MS2)
                    {
                        m_TempValues[2, 2] = m_ComboScanType.Text;
                    }
                    else if (paramSet.MSLevelFilter == MSLevel.MS1)
                    {
                        m_TempValues[1, 2] = m_ComboScanType.Text;
                    }
                    m_ComboMSLevel.SelectedItem = BaseUtilities.GetEnumString(paramSet.MSLevelFilter, DataValueType.Undefined, StringType.ShortDisplayName, StringCasing.Uppercase, true);
                    m_ComboIonPolarity.SelectedItem = BaseUtilities.GetEnumString(paramSet.IonPolarityFilter, DataValueType.Undefined, StringType.DisplayName, StringCasing.TitleCase, true);
                    // Charge-state controls start hidden and are shown only for NLC chromatograms.
                    m_textChargeStateLimits.Visible = false;
                    m_labelChargeStateLimit.Visible = false;
                    if (paramSet.ChromatogramType == ChromType.SpectrumChrom)
                    {
                        m_CheckBoxMergeMasses.Visible = false;
                    }
                    // The m/z text and the three remembered mass-range strings are cleared and
                    // then refilled for the current chromatogram type, so text from a previously
                    // bound set doesn't carry over.
                    m_ComboMzOfInterest.Text = string.Empty;
                    m_PrevEICMassRange = string.Empty;
                    m_PrevBPCMassRange = string.Empty;
                    m_PrevNLCMassRange = string.Empty;
                    if (paramSet.ChromatogramType == ChromType.EIC)
                    {
                        m_CheckBoxMergeMasses.Visible = true;
                        m_PrevEICMassRange = m_TextMassRange.Text;
                    }
                    if (paramSet.ChromatogramType == ChromType.BPC)
                    {
                        m_CheckBoxMergeMasses.Visible = false;
                        m_PrevBPCMassRange = m_TextMassRange.Text;
                    }
                    if (paramSet.ChromatogramType == ChromType.NLC)
                    {
                        m_CheckBoxMergeMasses.Visible = true;
                        m_textChargeStateLimits.Visible = true;
                        m_labelChargeStateLimit.Visible = true;
                        m_PrevNLCMassRange = m_TextMassRange.Text;
                    }
                    m_CheckBoxMergeMasses.Checked = paramSet.SingleChromatogram;
                    m_ChkBoxDoCycleSum.Checked = paramSet.DoCycleSum;

                    // A mass range that is not applicable disables the box and drops its icons; it
                    // is re-enabled as soon as the parameter applies again.
                    if (false == paramSet[PSetExtractChrom.KeyIncludeMassRange].Applicable)
                    {
                        m_TextMassRange.Enabled = false;
                        ClearIcons(m_TextMassRange);
                    }
                    else
                    {
                        m_TextMassRange.Enabled = true;
                    }

                    // Transition and SIM lists are filled before ShowHideControls, which may write
                    // the all state back into the set when their text reads all.
                    FillTransitions(paramSet);
                    FillSimIons(paramSet);

                    ShowHideControls();

                    // Cycle-sum visibility is decided after ShowHideControls, so the SIM and MRM
                    // rule in SetCycleSumChkBox has the final word.
                    SetDoCycleSumOption(paramSet);

                    // SIM and MRM chromatograms record the mass-range text under both the EIC and
                    // the BPC memory.
                    if (paramSet.ChromatogramType == ChromType.EIC ||
                        paramSet.ChromatogramType == ChromType.SIMIonChrom ||
                        paramSet.ChromatogramType == ChromType.MRMChrom)
                    {
                        m_PrevEICMassRange = m_TextMassRange.Text;
                    }
                    if (paramSet.ChromatogramType == ChromType.BPC ||
                        paramSet.ChromatogramType == ChromType.SIMIonChrom ||
                        paramSet.ChromatogramType == ChromType.MRMChrom)
                    {
                        m_PrevBPCMassRange = m_TextMassRange.Text;
                    }

                    // For plain MS scans the combo switches to scan segments: Tag and label change
                    // and SetScanSegments fills it. Every handler branches on this Tag, so it must
                    // be set before any validation runs.
                    if (paramSet.MSScanTypeFilter == MSScanType.MS)
                    {
                        m_ComboMzOfInterest.Tag = PSetExtractChrom.KeyScanSegmentNumber;
                        m_LabelMZOfInterest.Text = paramSet[PSetExtractChrom.KeyScanSegmentNumber].DisplayName;

                        if (paramSet.MSLevelFilter == MSLevel.MS2)
                        {
                            m_TempValues[2, 1] = m_AnyStr;
                        }
                        else if (paramSet.MSLevelFilter == MSLevel.MS1)
                        {
                            m_TempValues[1, 1] = GetScanSegmentStr(paramSet.ScanSegmentNumber, paramSet.ExtractOneChromatogramPerScanSegment, false);
                        }
                        SetScanSegments(paramSet);
                    }
                    else
                    {
                        m_ComboMzOfInterest.Tag = PSetExtractChrom.KeyMzOfInterestFilter;
                        m_LabelMZOfInterest.Text = paramSet[PSetExtractChrom.KeyMzOfInterestFilter].DisplayName;
                        // Otherwise the combo shows the filter text, with any for an empty filter,
                        // and that text is remembered for the current MS level.
                        m_ComboMzOfInterest.Text = GetMzOfInterestStr(paramSet.MzOfInterestFilter, false);

                        if (paramSet.MSLevelFilter == MSLevel.MS2)
                        {
                            m_TempValues[2, 0] = m_ComboMzOfInterest.Text;
                        }
                        else if (paramSet.MSLevelFilter == MSLevel.MS1)
                        {
                            m_TempValues[1, 0] = m_ComboMzOfInterest.Text;
                        }
                    }
                    // Charge-state text is always written, even while the field is hidden, so it
                    // is correct when NLC shows it.
                    m_textChargeStateLimits.Text = GetChargeStateLimitString(paramSet.ChargeStateLimits, false);
                }

                // Handlers are attached again only after every control holds its new value.
                EnableEventHandlers();
            }
            finally
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Finish);
            }
        }

        /// <summary>
		/// This method validates the mass range and stores it in the parameter set
		/// if no errors are found.
		/// It associates a specific message depending on the exception caught.
		/// The e.cancel will be set only if there are errors.
		/// </summary>
		private void m_TextMassRange_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The set's range and its text are captured before parsing so every failure path can
			// restore both.
			string userString = this.m_TextMassRange.Text;
			RangeCollection prevIncludeMassRange = m_CurrentParamSet.IncludeMassRanges;
			string prevParamString = m_CurrentParamSet.IncludeMassRanges.ValueString(0, false);

			try
			{
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

                // For NLC each entry must be a single value: ValidateMassRangeFormat parses with
                // zero width and fails as soon as an entry gives a non-zero width or a range that
                // is not center based.
                if (m_CurrentParamSet.ChromatogramType == ChromType.NLC)
				{
					 if (false == ValidateMassRangeFormat(userString))
					{
						m_CurrentParamSet.IncludeMassRanges = prevIncludeMassRange;
						m_TextMassRange.Text = prevParamString;
						ClearIcons(m_TextMassRange);
						string msg = Properties.Resources.MSChromControl_MassRangeNotAllowed;
						if(m_ShowErrorProviderIcons)
						{
							m_WarningProvider.SetError(m_TextMassRange, 
										  String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[]{userString, msg}));
							UIControlUtilities.SetToolTip(m_ToolTip, m_TextMassRange, String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[]{userString, msg}));
							// Starting the timer opens the window in which revalidating the same
							// rejected text keeps the warning and cancels the focus change.
							m_Timer.Enabled = true;
							m_Timer.Start();
							e.Cancel = true;
							return;
						}
					}
				}

                // The expansion mode chooses the width for single values: width and ppm modes pass
                // the stored value doubled, asymmetric passes zero plus its low and high widths.
                RangeCollection massRange = null;
				if(m_CurrentParamSet.SingleMzExpansionMode == SingleMzExpansionMode.Width)
				{
					massRange = UIControlUtilities.CreateRangeCollection(userString, m_CurrentParamSet.SingleMzWidth*2, 
																		m_CurrentParamSet.AsymmetricMzWidthLow, m_CurrentParamSet.AsymmetricMzWidthHigh, SingleMzExpansionMode.Width);																		
				}
				else if(m_CurrentParamSet.SingleMzExpansionMode == SingleMzExpansionMode.Ppm)
				{
					massRange = UIControlUtilities.CreateRangeCollection(userString, m_CurrentParamSet.SinglePpmWidth*2, 
																		 m_CurrentParamSet.AsymmetricMzWidthLow, m_CurrentParamSet.AsymmetricMzWidthHigh, SingleMzExpansionMode.Ppm);																		
				}
				else if(m_CurrentParamSet.SingleMzExpansionMode == SingleMzExpansionMode.Asymmetric)
				{
					massRange = UIControlUtilities.CreateRangeCollection(userString, 0.0, 
																		m_CurrentParamSet.AsymmetricMzWidthLow, m_CurrentParamSet.AsymmetricMzWidthHigh, SingleMzExpansionMode.Asymmetric);																		
				}

				// Units and precision are copied from the range being replaced so the new one
				// stays comparable with the original.
				massRange.InitializeUnitsAndPrecision(m_CurrentParamSet.IncludeMassRanges.DataUnit,
							   m_CurrentParamSet.IncludeMassRanges.DataValueType,
							   m_CurrentParamSet.IncludeMassRanges.PrecisionType,
							   m_CurrentParamSet.IncludeMassRanges.PrecisionDigits);

				m_CurrentParamSet.IncludeMassRanges = massRange;

				// A collection of only empty ranges empties the box, so the text matches what the
				// set now holds.
				if(UIControlUtilities.CheckForEmptyRanges(m_CurrentParamSet.IncludeMassRanges))
				{
					this.m_TextMassRange.Text = string.Empty;
				}

				// The unchanged text is being validated again while a warning is shown. Once the
				// timer has stopped, the warning is cleared; while it runs, the focus change is
				// cancelled and the rest is skipped, so the user must wait or type something else.
				if (m_ShowErrorProviderIcons && userString == prevParamString && m_WarningProvider.GetError(m_TextMassRange) != String.Empty)
                {
                    if (!m_Timer.Enabled)
                    {
                        m_WarningProvider.SetError(m_TextMassRange, string.Empty);
                    }
                    else
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                // Change icons are set before validation so an invalid value ends up showing its
                // error icon rather than a change icon.
                CheckForChangesAndSetIcon();
                ValidateCurrentParameterSet();
            }
            catch (FormatException)
            {
                Trace.WriteLineIf(ts.TraceError, Tm.Caught, "");

                m_CurrentParamSet.IncludeMassRanges = prevIncludeMassRange;
                m_TextMassRange.Text = prevParamString;
                ClearIcons(m_TextMassRange);
                string msg = string.Format(CultureInfo.CurrentUICulture,
                                           Properties.Resources.Value_must_be,
                                           m_OriginalParamSet[PSetExtractChrom.KeyIncludeMassRange].LimitString(true));
                if (m_ShowErrorProviderIcons)
                {
                    m_WarningProvider.SetError(m_TextMassRange,
                                              String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[] { userString, msg }));
                    UIControlUtilities.SetToolTip(m_ToolTip, m_TextMassRange, String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[] { userString, msg }));
                    m_Timer.Enabled = true;
                    m_Timer.Start();
                    e.Cancel = true;
                }

            }
            catch (SystemException excep)
            {
                Trace.WriteLineIf(ts.TraceError, Tm.Caught, excep.Message);

                m_CurrentParamSet.IncludeMassRanges = prevIncludeMassRange;
                m_TextMassRange.Text = prevParamString;
                ClearIcons(m_TextMassRange);
				if(m_ShowErrorProviderIcons)
				{
					m_WarningProvider.SetError(m_TextMassRange, 
											  String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[]{userString, excep.Message}));
                    UIControlUtilities.SetToolTip(m_ToolTip, m_TextMassRange, String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[] { userString, excep.Message }));
                    m_Timer.Enabled = true;
					m_Timer.Start();
					e.Cancel = true;
				}
			}

            finally
            {
                // Runs on every path, rollback included, so the remembered mass-range text for the
                // current chromatogram type always equals the box; SIM and MRM update both the EIC
                // and the BPC memory.
                if(m_CurrentParamSet.ChromatogramType == ChromType.EIC ||
					m_CurrentParamSet.ChromatogramType == ChromType.SIMIonChrom ||
					m_CurrentParamSet.ChromatogramType == ChromType.MRMChrom)
				{
					m_PrevEICMassRange = m_TextMassRange.Text;
				}

				if(m_CurrentParamSet.ChromatogramType == ChromType.BPC ||
					m_CurrentParamSet.ChromatogramType == ChromType.SIMIonChrom ||
					m_CurrentParamSet.ChromatogramType == ChromType.MRMChrom)
				{
					m_PrevBPCMassRange = m_TextMassRange.Text;
				}
				if(m_CurrentParamSet.ChromatogramType == ChromType.NLC)
				{
					m_PrevNLCMassRange = m_TextMassRange.Text;
				}
               
            }
		}

		/// <summary>
		/// This event handler is invoked when the selectedindex of an enum combobox is changed.
		/// Depending on which combobox is affected, the matching value choice is stored
		/// in the parameter set.
		/// </summary>
		private void OnComboEnumValueChange(object sender, EventArgs e)
		{
			try
			{
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

                // The sender's Tag picks the parameter, and SelectedIndex indexes ValueChoices
                // directly, which holds because the Set methods add items in ValueChoices order.
                ComboBox comboBox = sender as ComboBox;

				int selectedIndex = comboBox.SelectedIndex;

				if (comboBox.Tag as string == PSetExtractChrom.KeyMSScanType)
				{
					EnumParameter<MSScanType> parameter = m_CurrentParamSet[PSetExtractChrom.KeyMSScanType] as EnumParameter<MSScanType>;
					if (parameter.RestrictValueToChoices)
					{
						MSScanType[] choices = parameter.ValueChoices;

						// Scan-type text is also remembered for the current MS level, for
						// restoring after a level switch.
						m_CurrentParamSet.MSScanTypeFilter = choices[selectedIndex];
						if(m_CurrentParamSet.MSLevelFilter == MSLevel.MS2)
						{
							m_TempValues[2,2] = m_ComboScanType.Text;
						}
						else if(m_CurrentParamSet.MSLevelFilter == MSLevel.MS1)
						{
							m_TempValues[1,2] = m_ComboScanType.Text;
						}
					}
				}
				else if (comboBox.Tag as string == PSetExtractChrom.KeyMSLevelFilter)
				{
					EnumParameter<MSLevel> parameter = m_CurrentParamSet[PSetExtractChrom.KeyMSLevelFilter] as EnumParameter<MSLevel>;
					if (parameter.RestrictValueToChoices)
					{
						MSLevel[] choices = parameter.ValueChoices;

						m_CurrentParamSet.MSLevelFilter = choices[selectedIndex];
					}
				}
				else if (comboBox.Tag as string == PSetExtractChrom.KeyIonPolarity)
				{
					EnumParameter<IonPolarity> parameter = m_CurrentParamSet[PSetExtractChrom.KeyIonPolarity] as EnumParameter<IonPolarity>;
					if (parameter.RestrictValueToChoices)
					{
						IonPolarity [] choices = parameter.ValueChoices;

						m_CurrentParamSet.IonPolarityFilter = choices[selectedIndex];
					}
				}

				// Every enum change is followed by the change check and validation, in that order.
				CheckForChangesAndSetIcon();
				ValidateCurrentParameterSet();
			}
			finally
			{
                Trace.WriteLineIf(ts.TraceInfo, Tm.Finish);
			}
		}

		/// <summary>
		/// This helper method assigns units and precision to a given range.
		/// </summary>
		private void AssignUnitsAndPrecision(IRange rangeToAssign, IRange rangeFromAssign)
		{
			// Copies unit, value type, precision type and precision digits from the second range
			// onto the first.
			rangeToAssign.DataUnit = rangeFromAssign.DataUnit;
			rangeToAssign.DataValueType = rangeFromAssign.DataValueType;
			rangeToAssign.PrecisionType = rangeFromAssign.PrecisionType;
			rangeToAssign.PrecisionDigits = rangeFromAssign.PrecisionDigits;
		}

		/// <summary>
		/// This method creates a range on the basis of given user string.
		/// </summary>
		private IRange CreateScanSegmentRange(string userstring)
		{
			// Any and all both produce an empty MinMaxRange and differ only in the
			// one-chromatogram-per-segment flag; all also turns cycle sum off. Note that these
			// flags are written into the set before the caller stores the range.
			IRange scanSegRange;
			
			if(userstring == this.m_AnyStr || userstring == this.m_AllStr)
			{
				scanSegRange = new MinMaxRange();
				AssignUnitsAndPrecision(scanSegRange, m_CurrentParamSet.ScanSegmentNumber);

				if(userstring == this.m_AnyStr)
				{
					m_CurrentParamSet.ExtractOneChromatogramPerScanSegment = false;
				}
				else if(userstring == m_AllStr)
				{
					m_CurrentParamSet.ExtractOneChromatogramPerScanSegment = true;
					m_CurrentParamSet.DoCycleSum = false;
					m_ChkBoxDoCycleSum.Checked = false;
				}
				return scanSegRange;
			}

			// Numeric text is one value or min-max split at the first dash: "3" gives 3 to 3 and
			// "2-5" gives 2 to 5, while "2-5-7" leaves "5-7" as the second token and throws
			// FormatException.
			string[] tokens = userstring.Split(new char[]{'-'}, 2);
			if(tokens.Length == 1)
			{
				double val = Convert.ToDouble(tokens[0], CultureInfo.CurrentUICulture);
				scanSegRange = new MinMaxRange(val, val);
			}
			else
			{
				double min = Convert.ToDouble(tokens[0], CultureInfo.CurrentUICulture);
				double max = Convert.ToDouble(tokens[1], CultureInfo.CurrentUICulture);
				scanSegRange = new MinMaxRange(min, max);
			}
			// The flags are cleared only after both numbers parse, so a failed parse leaves them
			// as they were.
			AssignUnitsAndPrecision(scanSegRange, m_CurrentParamSet.ScanSegmentNumber);
			m_CurrentParamSet.ExtractOneChromatogramPerScanSegment = false;
			m_CurrentParamSet.DoCycleSum = false;
			m_ChkBoxDoCycleSum.Checked = false;

			return scanSegRange;
		}

		/// <summary>
		/// This method returns a string representation of the specified scan segment range.
		/// </summary>
		private string GetScanSegmentStr(IRange range, bool extractOneChrom, bool extended)
		{
			// An empty range reads as any or all depending on the flag; otherwise the range's own
			// text in short or extended form. The out count is not used.
			string rangeStr = "";
			
			if(range.IsEmpty())
			{
				if(false == extractOneChrom)
				{
					rangeStr = this.m_AnyStr;
				}
				else
				{
					rangeStr = this.m_AllStr;
				}
			}
			else
			{
				int dummy;
				if(extended)
				{
					rangeStr = range.ExtendedValueString(false, out dummy);
				}
				else
				{
					rangeStr = range.ValueString(false, out dummy);
				}
			}
			return rangeStr;
		}

		/// <summary>
		/// This method validates the scan segment that is entered by the user in the mz of interest combo box.
		/// If there are any errors an appropriate message is displayed in the error provider and the
		/// combobox and parameter are reset to the previous value.
		/// </summary>
		private void ValidateScanSegment(object sender, CancelEventArgs e)
		{
			// The previous text is built before CreateScanSegmentRange runs, because that call may
			// change the per-segment flag the text depends on.
			string userString = this.m_ComboMzOfInterest.Text;
			IRange prevRange = m_CurrentParamSet.ScanSegmentNumber;
			string prevParamString = GetScanSegmentStr(prevRange, m_CurrentParamSet.ExtractOneChromatogramPerScanSegment, false);

			try
			{
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

				// Flags in the set change only when parsing succeeds, so the catch blocks need to
				// restore only ScanSegmentNumber.
				IRange range = CreateScanSegmentRange(userString);
				m_CurrentParamSet.ScanSegmentNumber = range;

				// Cycle-sum visibility depends on whether the combo now reads any, so it is
				// recomputed after every segment change.
				SetDoCycleSumOption(m_CurrentParamSet);
				
				// For unchanged text with icons on, HandleWarnings decides whether the warning
				// stays; when it returns false the focus change is cancelled and the change check
				// is skipped.
				if (m_ShowErrorProviderIcons && userString == prevParamString && !UIControlUtilities.HandleWarnings(m_Timer, m_WarningProvider, m_ComboMzOfInterest))
                {
                    e.Cancel = true;
                    return;
                }
                CheckForChangesAndSetIcon();
                ValidateCurrentParameterSet();
            }
            catch (FormatException)
            {
                Trace.WriteLineIf(ts.TraceError, Tm.Caught, "");

                m_CurrentParamSet.ScanSegmentNumber = prevRange;
                this.m_ComboMzOfInterest.Text = prevParamString;
                ClearIcons(m_ComboMzOfInterest);
                string msg = string.Format(CultureInfo.CurrentUICulture,
                                           Properties.Resources.Value_must_be,
                                           m_OriginalParamSet[PSetExtractChrom.KeyScanSegmentNumber].LimitString(true));
                // An empty entry is shown as the word Empty in the message so the warning never
                // quotes a blank value.
                if (userString == "")
                {
                    userString = "Empty";
                }

                if (m_ShowErrorProviderIcons)
                {
                    m_WarningProvider.SetError(m_ComboMzOfInterest,
                                              String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[] { userString, msg }));
                    UIControlUtilities.SetToolTip(m_ToolTip, m_ComboMzOfInterest, String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[] { userString, msg }));
                    m_Timer.Enabled = true;
                    m_Timer.Start();
                    e.Cancel = true;
                }
            }
            catch (SystemException excep)
            {
                Trace.WriteLineIf(ts.TraceError, Tm.Caught, excep.Message);

                m_CurrentParamSet.ScanSegmentNumber = prevRange;
                this.m_ComboMzOfInterest.Text = prevParamString;
                ClearIcons(m_ComboMzOfInterest);

                if(userString == "")
                {
                    userString = "Empty";
                }

                if (m_ShowErrorProviderIcons)
                {
                    m_WarningProvider.SetError(m_ComboMzOfInterest,
                                              String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[] { userString, excep.Message }));
                    UIControlUtilities.SetToolTip(m_ToolTip, m_ComboMzOfInterest, String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[] { userString, excep.Message }));
                    m_Timer.Enabled = true;
                    m_Timer.Start();
                    e.Cancel = true;
                }
            }
        }

		/// <summary>
		/// This method gets the string representation from a range collection.
		/// </summary>
		private string GetMzOfInterestStr(RangeCollection rangeColl, bool extended)
		{
			// Any collection that holds only empty ranges reads as any; otherwise the first
			// range's text in short or extended form.
			if(UIControlUtilities.CheckForEmptyRanges(rangeColl))
			{
				return m_AnyStr;
			}

            if (!extended)
				return rangeColl.ValueString(0, false);
			else
				return rangeColl.ExtendedValueString(0, false);
		}

		/// <summary>
		/// This method validates the user entered MZ of Interest in the combo box.
		/// If the user enters an invalid value the parameter and the combo box
		/// are reset to the previous value and a warning is displayed.
		/// If the combo box shows scan segments the scan segment is validated instead.
		/// </summary>
		private void m_ComboMzOfInterest_Validating(object sender, CancelEventArgs e)
		{
			// The Tag decides whether the text is an m/z-of-interest filter or a scan segment; in
			// the second case the work goes to ValidateScanSegment.
			if(m_ComboMzOfInterest.Tag.ToString() == PSetExtractChrom.KeyMzOfInterestFilter)
			{
				RangeCollection prevRangeColl = m_CurrentParamSet.MzOfInterestFilter;
				string userString = this.m_ComboMzOfInterest.Text.Trim();
				string prevParamString = GetMzOfInterestStr(m_CurrentParamSet.MzOfInterestFilter, false);

				try
				{
                    Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

					RangeCollection newMzOfInterest = null;
					// The any text is matched case-insensitively under the current UI culture and
					// rewritten in its own spelling; it maps to an empty range collection.
					if(userString.ToLower(CultureInfo.CurrentUICulture) == this.m_AnyStr.ToLower(CultureInfo.CurrentUICulture))
					{
						userString = m_AnyStr;
						this.m_ComboMzOfInterest.Text = m_AnyStr;
						newMzOfInterest = new RangeCollection();
					}
					else if(m_CurrentParamSet.SingleMzExpansionMode == SingleMzExpansionMode.Width)
					{
						// Width and ppm modes pass the stored value doubled as the width for
						// single entries; asymmetric passes zero and its two side widths.
						newMzOfInterest = UIControlUtilities.CreateRangeCollection(userString, m_CurrentParamSet.SingleMzWidth*2, 
																				  m_CurrentParamSet.AsymmetricMzWidthLow, m_CurrentParamSet.AsymmetricMzWidthHigh, SingleMzExpansionMode.Width);																				  
					}
					else if(m_CurrentParamSet.SingleMzExpansionMode == SingleMzExpansionMode.Ppm)
					{
						newMzOfInterest = UIControlUtilities.CreateRangeCollection(userString, m_CurrentParamSet.SinglePpmWidth*2,
																				 m_CurrentParamSet.AsymmetricMzWidthLow, m_CurrentParamSet.AsymmetricMzWidthHigh, SingleMzExpansionMode.Ppm);																				 
					}
					else if(m_CurrentParamSet.SingleMzExpansionMode == SingleMzExpansionMode.Asymmetric)
					{
						newMzOfInterest = UIControlUtilities.CreateRangeCollection(userString, 0.0,
																				 m_CurrentParamSet.AsymmetricMzWidthLow, m_CurrentParamSet.AsymmetricMzWidthHigh, SingleMzExpansionMode.Asymmetric);																				 
					}

					newMzOfInterest.InitializeUnitsAndPrecision(m_CurrentParamSet.MzOfInterestFilter.DataUnit,
															   m_CurrentParamSet.MzOfInterestFilter.DataValueType,
															   m_CurrentParamSet.MzOfInterestFilter.PrecisionType,
															   m_CurrentParamSet.MzOfInterestFilter.PrecisionDigits);
					m_CurrentParamSet.MzOfInterestFilter = newMzOfInterest;

					// NLC accepts a single m/z of interest, so a parsed collection with two or
					// more ranges is rolled back with its own message.
					if(m_CurrentParamSet.ChromatogramType == ChromType.NLC && m_CurrentParamSet.MzOfInterestFilter.Count > 1)
					{
                        m_CurrentParamSet.MzOfInterestFilter = prevRangeColl;
                        this.m_ComboMzOfInterest.Text = prevParamString;
                        ClearIcons(m_ComboMzOfInterest);
						string msg = Properties.Resources.MSChromControl_EnterSingleVal;
						if(m_ShowErrorProviderIcons)
						{
							m_WarningProvider.SetError(m_ComboMzOfInterest,
											  String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[]{userString, msg}));
							UIControlUtilities.SetToolTip(m_ToolTip, m_ComboMzOfInterest, String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[]{userString, msg}));
							m_Timer.Enabled = true;
							m_Timer.Start();
							e.Cancel = true;
							return;
						}
					}

					// A filter holding only empty ranges is shown as any so the text matches the
					// set.
					if(UIControlUtilities.CheckForEmptyRanges(m_CurrentParamSet.MzOfInterestFilter))
					{
						this.m_ComboMzOfInterest.Text = m_AnyStr;
					}
					// Same rule as for the mass range: unchanged text keeps a live warning while
					// the timer runs and clears it after the timer stops.
					if (m_ShowErrorProviderIcons && userString == prevParamString && m_WarningProvider.GetError(m_ComboMzOfInterest) != String.Empty)
                    {
                        if (!m_Timer.Enabled)
                        {
                            m_WarningProvider.SetError(m_ComboMzOfInterest, string.Empty);
                        }
                        else
                        {
                            e.Cancel = true;
                            return;
                        }
                    }

                    CheckForChangesAndSetIcon();
                    ValidateCurrentParameterSet();
                }
                catch (FormatException)
                {
                    Trace.WriteLineIf(ts.TraceError, Tm.Caught, "");

                    m_CurrentParamSet.MzOfInterestFilter = prevRangeColl;
                    this.m_ComboMzOfInterest.Text = prevParamString;
                    ClearIcons(m_ComboMzOfInterest);
                    string msg = string.Format(CultureInfo.CurrentUICulture,
                                               Properties.Resources.Value_must_be,
                                               m_OriginalParamSet[PSetExtractChrom.KeyMzOfInterestFilter].LimitString(true));
                    if (m_ShowErrorProviderIcons)
                    { 
                        m_WarningProvider.SetError(m_ComboMzOfInterest,
                                                  String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[] { userString, msg }));
                        UIControlUtilities.SetToolTip(m_ToolTip, m_ComboMzOfInterest, String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[] { userString, msg }));
                        m_Timer.Enabled = true;
                        m_Timer.Start();
                        e.Cancel = true;
                    }

                }
                catch (SystemException excep)
                {
                    Trace.WriteLineIf(ts.TraceError, Tm.Caught, excep.Message);

                    m_CurrentParamSet.MzOfInterestFilter = prevRangeColl;
                    this.m_ComboMzOfInterest.Text = prevParamString;
                    ClearIcons(m_ComboMzOfInterest);
                    if (m_ShowErrorProviderIcons)
                    {
                        m_WarningProvider.SetError(m_ComboMzOfInterest,
                                                  String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[] { userString, excep.Message }));
                        UIControlUtilities.SetToolTip(m_ToolTip, m_ComboMzOfInterest, String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[] { userString, excep.Message }));
                        m_Timer.Enabled = true;
                        m_Timer.Start();
                        e.Cancel = true;
                    }
                }
                finally
				{
					// Runs on every path, so the per-level memory always holds the text now in the
					// combo, including rolled-back text.
					if(m_CurrentParamSet.MSLevelFilter == MSLevel.MS2)
					{
						m_TempValues[2,0] = m_ComboMzOfInterest.Text;
					}
					else if(m_CurrentParamSet.MSLevelFilter == MSLevel.MS1)
					{
						m_TempValues[1,0] = m_ComboMzOfInterest.Text;
					}
				}
			}
			else if(m_ComboMzOfInterest.Tag.ToString() == PSetExtractChrom.KeyScanSegmentNumber)
			{
				ValidateScanSegment(sender, e);
				// After scan-segment validation the combo's final text is remembered for the
				// current MS level.
				if(m_CurrentParamSet.MSLevelFilter == MSLevel.MS2)
				{
					m_TempValues[2,1] = m_ComboMzOfInterest.Text;
				}
				else if(m_CurrentParamSet.MSLevelFilter == MSLevel.MS1)
				{
					m_TempValues[1,1] = m_ComboMzOfInterest.Text;
				}
			}
		}

		/// <summary>
		/// This method validates the entered charge state limit values.
		/// </summary>
		private void m_textChargeStateLimits_Validating(object sender, CancelEventArgs e)
		{
			string userString = this.m_textChargeStateLimits.Text;
			IRange prevChargeStateLimits = m_CurrentParamSet.ChargeStateLimits;

			try
			{
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

				// An empty entry parses to an empty range, which is rejected in favour of the
				// previous limits with the NLC charge-state message. That branch doesn't return,
				// so the change check and validation still run afterwards.
				IRange chargeStateLimits = CreateChargeStateRange(userString);
				m_CurrentParamSet.ChargeStateLimits = chargeStateLimits;
				if(m_CurrentParamSet.ChargeStateLimits.IsEmpty())
				{
					m_CurrentParamSet.ChargeStateLimits = prevChargeStateLimits;
					this.m_textChargeStateLimits.Text = GetChargeStateLimitString(prevChargeStateLimits, false);
					ClearIcons(m_textChargeStateLimits);
					string chromType = BaseUtilities.GetEnumString(ChromType.NLC, DataValueType.Undefined, StringType.ShortDisplayName, StringCasing.Uppercase, true);
					string msg = string.Format(CultureInfo.CurrentUICulture, Properties.Resources.MSChromControl_NeutralLossChargeState,
						chromType);
					if(m_ShowErrorProviderIcons)
					{
						m_WarningProvider.SetError(m_textChargeStateLimits, msg);
                        UIControlUtilities.SetToolTip(m_ToolTip, m_textChargeStateLimits, msg);
                        m_Timer.Enabled = true;
                        m_Timer.Start();
                        e.Cancel = true;
					}
				}

				// Unchanged text with a live warning: the warning stays while the timer runs and
				// is cleared after it stops.
				if(m_ShowErrorProviderIcons && userString == GetChargeStateLimitString(prevChargeStateLimits, false) && m_WarningProvider.GetError(m_textChargeStateLimits) != String.Empty)
				{
                    if (!m_Timer.Enabled)
                    {
                        m_WarningProvider.SetError(m_textChargeStateLimits, string.Empty);
                    }
                    else
                    {
                        e.Cancel = true;
                        return;
                    }
				}

				CheckForChangesAndSetIcon();
				ValidateCurrentParameterSet();
			}
			catch(FormatException)
			{
				Trace.WriteLineIf(ts.TraceError, Tm.Caught, "");
				m_CurrentParamSet.ChargeStateLimits = prevChargeStateLimits;
				this.m_textChargeStateLimits.Text = GetChargeStateLimitString(prevChargeStateLimits, false);
				ClearIcons(m_textChargeStateLimits);
				// A parse failure, such as an unsupported dash pattern, shows the original set's
				// charge-state limits as the hint.
				string msg = string.Format(CultureInfo.CurrentUICulture, Properties.Resources.Value_must_be,
										   m_OriginalParamSet[PSetExtractChrom.KeyChargeStateLimit].LimitString(true));
				if(m_ShowErrorProviderIcons)
				{
					m_WarningProvider.SetError(m_textChargeStateLimits, 
										  String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[]{userString, msg}));
					UIControlUtilities.SetToolTip(m_ToolTip, m_textChargeStateLimits, String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[] { userString, msg }));
					m_Timer.Enabled = true;
					m_Timer.Start();
					e.Cancel = true;
				}
			}
			catch(SystemException excep)
			{
				Trace.WriteLineIf(ts.TraceError, Tm.Caught, "");
				m_CurrentParamSet.ChargeStateLimits = prevChargeStateLimits;
				this.m_textChargeStateLimits.Text = GetChargeStateLimitString(prevChargeStateLimits, false);
				ClearIcons(m_textChargeStateLimits);
				if(m_ShowErrorProviderIcons)
				{
					m_WarningProvider.SetError(m_textChargeStateLimits, 
											  String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[]{userString, excep.Message}));
                    UIControlUtilities.SetToolTip(m_ToolTip, m_textChargeStateLimits, String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[] { userString, excep.Message }));
					m_Timer.Enabled = true;
					m_Timer.Start();
					e.Cancel = true;
				}
			}
            finally
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Finish);
            }
		}

		/// <summary>
		/// This method is the event handler for the Merge Masses Checkbox Click.
		/// This sets the parameter value to the value of the checkbox.
		/// </summary>
		private void m_CheckBoxMergeMasses_Click(object sender, EventArgs e)
		{
            try
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

                // The checkbox state is copied straight into the set; there is nothing to parse or
                // roll back.
                m_CurrentParamSet.SingleChromatogram = m_CheckBoxMergeMasses.Checked;

                CheckForChangesAndSetIcon();
                ValidateCurrentParameterSet();
            }
            finally
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Finish);
            }
		}

		/// <summary>
		/// This method is the event handler for the DoCycleSum Checkbox Click.
		/// This sets the parameter value to the value of the checkbox.
		/// </summary>
		private void m_ChkBoxDoCycleSum_Click(object sender, EventArgs e)
		{
			// Same as the merge-masses click, but for cycle sum and without trace lines.
			m_CurrentParamSet.DoCycleSum = m_ChkBoxDoCycleSum.Checked;

			CheckForChangesAndSetIcon();
			ValidateCurrentParameterSet();
		}

		/// <summary>
		/// This method gets the center value of the range from range collection given the expansion mode.
		/// </summary>
		private double GetCenterValFromRangeColl(RangeCollection rangeColl, SingleMzExpansionMode expansionMode, out bool success)
		{
			// Reads the center of the first range only, and only when its exact runtime type is
			// one of the three center-based classes and it implements the interface for the given
			// expansion mode. A null or empty collection gives success false and 0.
			if(rangeColl != null && rangeColl.Count > 0)
			{
				if(rangeColl[0].GetType() == typeof(CenterWidthRange) || 
					rangeColl[0].GetType() == typeof(CenterWidthPpmRange) ||
					rangeColl[0].GetType() == typeof(AsymmetricRange))
				{
					success = true;
					if(expansionMode == SingleMzExpansionMode.Width)
					{
						ICenterWidthRange range = rangeColl[0] as ICenterWidthRange;
						if(range == null)
						{
							success = false;
							return 0;
						}
						else
						{
							return range.Center;
						}
					}
					else if(expansionMode == SingleMzExpansionMode.Ppm)
					{
						ICenterWidthPpmRange range = rangeColl[0] as ICenterWidthPpmRange;
						if(range == null)
						{
							success = false;
							return 0;
						}
						else
						{
							return range.Center;
						}
					}
					else if(expansionMode == SingleMzExpansionMode.Asymmetric)
					{
						IAsymmetricRange range = rangeColl[0] as IAsymmetricRange;
						if(range == null)
						{
							success = false;
							return 0;
						}
						else
						{
							return range.Center;
						}
					}
					return 0;
				}
				else
				{
					success = false;
					return 0;
				}
			}
			success = false;
			return 0;
		}

		/// <summary>
		/// This method is the event handler for the transition combo box.
		/// It updates the transition ranges and center value in the appropriate class.
		/// </summary>
		private void m_ComboTransition_Validating(object sender, CancelEventArgs e)
		{
			// Both filters are captured so that a failure can restore the precursor and product
			// ranges together.
			RangeCollection prevMzOfInterest = m_CurrentParamSet.MzOfInterestFilter;
			RangeCollection prevIncludeMassRange = m_CurrentParamSet.IncludeMassRanges;
			
			string userString = m_ComboTransition.Text.Trim();
            // Cycle sum is hidden and made not applicable whenever a transition is validated.
            m_ChkBoxDoCycleSum.Visible = false;
            m_CurrentParamSet[PSetExtractChrom.KeyDoCycleSum].Applicable = false;

			string prevParamString = "";
			
			prevParamString = GetTransitionParameterStr(prevMzOfInterest, prevIncludeMassRange, false, m_CurrentParamSet.SingleMzExpansionMode, m_CurrentParamSet.ExtractOneChromatogramPerScanSegment);
			// When the set reads as all, the all state is written again before parsing, which also
			// sets the per-segment flag and turns cycle sum off.
			if(prevParamString == Properties.Resources.str_Transition_All)
			{
				FillParamsFromTransStr(Properties.Resources.str_Transition_All);
			}

			try
			{
				// Parsing and storing happen in one call; a bad entry throws before either filter
				// is replaced.
				FillParamsFromTransStr(userString);
				
				// When both filters end up empty the combo shows the all text to match.
				if(UIControlUtilities.CheckForEmptyRanges(m_CurrentParamSet.MzOfInterestFilter) &&
				   UIControlUtilities.CheckForEmptyRanges(m_CurrentParamSet.IncludeMassRanges))
				{
					this.m_ComboTransition.Text = Properties.Resources.str_Transition_All;
				}

				// For unchanged text HandleWarnings refreshes the warning state; its result is not
				// used to cancel here.
				if(m_ShowErrorProviderIcons && userString == prevParamString)
				{
					UIControlUtilities.HandleWarnings(m_Timer, m_WarningProvider, m_ComboTransition);
				}

				CheckForChangesAndSetIcon();
				ValidateCurrentParameterSet();
			}
			catch(SystemException)
			{
				Trace.WriteLineIf(ts.TraceError, Tm.Caught, "");
				m_CurrentParamSet.MzOfInterestFilter = prevMzOfInterest;
				m_CurrentParamSet.IncludeMassRanges = prevIncludeMassRange;
				this.m_ComboTransition.Text = prevParamString;
				ClearIcons(m_ComboTransition);
				// One message covers every failure and names the limits of both the
				// m/z-of-interest and the include-mass-range parameter.
				string msg = string.Format(CultureInfo.CurrentUICulture, Properties.Resources.MSChromControl_FirstValSecValMustBe,
					m_OriginalParamSet[PSetExtractChrom.KeyMzOfInterestFilter].LimitString(true),
					m_OriginalParamSet[PSetExtractChrom.KeyIncludeMassRange].LimitString(true));
				if(m_ShowErrorProviderIcons)
				{
					if(userString == "")
					{
						userString = "Empty";
					}
					m_WarningProvider.SetError(m_ComboTransition, 
										  String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[]{userString, msg}));
                    UIControlUtilities.SetToolTip(m_ToolTip, m_ComboTransition, String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[] { userString, msg }));
					m_Timer.Enabled = true;
					m_Timer.Start();
					e.Cancel = true;
				}
			}
			finally
			{
				// Runs on every path: the product center, formatted with include-mass-range
				// precision, becomes the EIC and BPC mass-range memory; without a readable center
				// both memories are cleared.
				DisplayPrecisionType pType = m_CurrentParamSet.IncludeMassRanges.PrecisionType;
				long pDigits = m_CurrentParamSet.IncludeMassRanges.PrecisionDigits;
				if(false == m_CurrentParamSet.IncludeMassRanges.IsEmpty())
				{
					bool success = false;
					double val = GetCenterValFromRangeColl(m_CurrentParamSet.IncludeMassRanges, m_CurrentParamSet.SingleMzExpansionMode, out success);
					if(success)
					{
						m_PrevEICMassRange = BaseUtilities.FormatDouble(val, pType, pDigits);
						m_PrevBPCMassRange = BaseUtilities.FormatDouble(val, pType, pDigits);
					}
					else
					{
						m_PrevBPCMassRange = "";
						m_PrevEICMassRange = "";
					}
				}
				else
				{
					m_PrevBPCMassRange = "";
					m_PrevEICMassRange = "";
				}
			}
		}

		/// <summary>
		/// This method is the event handler for the transition combo box selectedindexchanged event.
		/// It forwards the call to the validating event.
		/// </summary>
		private void m_ComboTransition_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Selecting from the list validates immediately instead of on focus loss; the cancel
			// flag is dropped because there is no focus change to stop.
			CancelEventArgs cancelArgs = new CancelEventArgs();
			m_ComboTransition_Validating(m_ComboTransition, cancelArgs);
		}

		/// <summary>
		/// This method is the event handler for the mz of interest combo box selectedindexchanged event.
		/// It forwards the call to the validating event.
		/// </summary>
		private void m_ComboMzOfInterest_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Same forwarding as for transitions; the validator itself branches on the combo's
			// Tag.
			CancelEventArgs cancelArgs = new CancelEventArgs();
			m_ComboMzOfInterest_Validating(m_ComboMzOfInterest, cancelArgs);
		}

		/// <summary>
		/// This method is the event handler for the sim ion combo box selectedindex changed event.
		/// It forwards the call to the validating event.
		/// </summary>
		private void m_comboSimIons_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Same forwarding as for transitions and the m/z-of-interest combo.
			CancelEventArgs cancelArgs = new CancelEventArgs();
			m_comboSimIons_Validating(m_comboSimIons, cancelArgs);
		}

		/// <summary>
		/// This method is the event handler for the sim ion combo box validating event.
		/// </summary>
		private void m_comboSimIons_Validating(object sender, CancelEventArgs e)
		{
			// Unlike the transition validator, only the include-mass-range filter is captured and
			// restored here.
			RangeCollection prevRange = m_CurrentParamSet.IncludeMassRanges;
			string userString = m_comboSimIons.Text.Trim();
		
			m_ChkBoxDoCycleSum.Visible = false;
			string prevParamString = "";
			prevParamString = GetSimIonsStr(prevRange, m_CurrentParamSet.SingleMzExpansionMode);
			// When the set reads as all, the all state is written again before parsing, setting
			// the per-segment flag and clearing cycle sum.
			if(prevParamString == Properties.Resources.str_Transition_All)
			{
				FillParamFromSimIonsStr(Properties.Resources.str_Transition_All);
			}

			try
			{
				FillParamFromSimIonsStr(userString);
				
				if(UIControlUtilities.CheckForEmptyRanges(m_CurrentParamSet.IncludeMassRanges))
				{
					this.m_comboSimIons.Text = Properties.Resources.str_Transition_All;
				}

				if(m_ShowErrorProviderIcons && userString == prevParamString)
				{
					UIControlUtilities.HandleWarnings(m_Timer, m_WarningProvider, m_comboSimIons);
				}

				CheckForChangesAndSetIcon();
				ValidateCurrentParameterSet();
			}
			catch(SystemException)
			{
				Trace.WriteLineIf(ts.TraceError, Tm.Caught, "");
				m_CurrentParamSet.IncludeMassRanges = prevRange;
				this.m_comboSimIons.Text = prevParamString;
				ClearIcons(m_comboSimIons);
				// The message detail is empty, so the warning shows only the rejected text in the
				// value-not-valid format.
				string msg = string.Empty;
				if(m_ShowErrorProviderIcons)
				{
					if(userString == "")
					{
						userString = "Empty";
					}
					m_WarningProvider.SetError(m_comboSimIons, 
											  String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[]{userString, msg}));
					UIControlUtilities.SetToolTip(m_ToolTip, m_comboSimIons, String.Format(CultureInfo.CurrentUICulture, Properties.Resources.Not_Valid_Value, new string[] { userString, msg }));
					m_Timer.Enabled = true;
					m_Timer.Start();
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Handles each changed key in array order. Combo selections made here are set with that
		/// combo's SelectedIndexChanged handler detached, so the write doesn't loop back into the
		/// set.
		/// </summary>
		private void m_CurrentParamSet_ParameterChangedEvent(object sender, ParameterChangedEventArgs args)
		{
			string[] changedParamKeys = args.ChangedParameterUsageKeys;
			for(int i=0; i<changedParamKeys.Length; i++)
			{
				// The level list is rebuilt and the set's level selected by its upper-case short
				// display name.
				if(changedParamKeys[i] == PSetExtractChrom.KeyMSLevelFilter)
				{
					SetMSLevelFilter(m_CurrentParamSet);
					m_ComboMSLevel.SelectedIndexChanged -= new EventHandler(OnComboEnumValueChange);
					m_ComboMSLevel.SelectedItem = BaseUtilities.GetEnumString(m_CurrentParamSet.MSLevelFilter, DataValueType.Undefined, StringType.ShortDisplayName, StringCasing.Uppercase, true);
					m_ComboMSLevel.SelectedIndexChanged += new EventHandler(OnComboEnumValueChange);
				}
				else if(changedParamKeys[i] == PSetExtractChrom.KeyMSScanType)
				{
					// The scan-type list is rebuilt; the set's scan type is selected when still
					// among the choices, otherwise the type remembered for the current MS level if
					// listed, otherwise the first item, and the set is updated to match.
					SetMSScanType(m_CurrentParamSet);
					m_ComboScanType.SelectedIndexChanged -= new EventHandler(OnComboEnumValueChange);
					MSScanType[] choices = (m_CurrentParamSet[PSetExtractChrom.KeyMSScanType] as EnumParameter<MSScanType>).ValueChoices;
					System.Collections.Generic.List<MSScanType> list = new System.Collections.Generic.List<MSScanType>(choices);
					if(list.Contains(m_CurrentParamSet.MSScanTypeFilter))
					{
						m_ComboScanType.SelectedItem = BaseUtilities.GetEnumString(m_CurrentParamSet.MSScanTypeFilter, DataValueType.Undefined, StringType.DisplayName, StringCasing.TitleCase, true);
					}
					else if(m_CurrentParamSet.MSLevelFilter == MSLevel.MS2 && m_ComboScanType.Items.Contains(m_TempValues[2,2]))
					{
                        m_ComboScanType.SelectedItem = m_TempValues[2,2];
                        // Indexing choices by SelectedIndex is valid because the list was just
                        // rebuilt from the same ValueChoices.
                        m_CurrentParamSet.MSScanTypeFilter = choices[m_ComboScanType.SelectedIndex];
					}
                    else if (m_CurrentParamSet.MSLevelFilter == MSLevel.MS1 && m_ComboScanType.Items.Contains(m_TempValues[1, 2]))
                    {
                        m_ComboScanType.SelectedItem = m_TempValues[1,2];
                        m_CurrentParamSet.MSScanTypeFilter = choices[m_ComboScanType.SelectedIndex];
                    }
					else
					{
						// Just select the first element and it will update temp value as well
						m_ComboScanType.SelectedIndex = 0;
						m_CurrentParamSet.MSScanTypeFilter = choices[m_ComboScanType.SelectedIndex];
					}

					// Whatever was chosen becomes the remembered scan type for the current level.
					if(m_CurrentParamSet.MSLevelFilter == MSLevel.MS2)
					{
						m_TempValues[2,2] = m_ComboScanType.Text;
					}
					else if(m_CurrentParamSet.MSLevelFilter == MSLevel.MS1)
					{
						m_TempValues[1,2] = m_ComboScanType.Text;
					}
					m_ComboScanType.SelectedIndexChanged += new EventHandler(OnComboEnumValueChange);
				}
				else if(changedParamKeys[i] == PSetExtractChrom.KeyIonPolarity)
				{
					// Same pattern as scan type, without a per-level memory: an ion polarity no
					// longer offered falls back to the first choice, written directly to the
					// parameter's Value.
					SetIonPolarity(m_CurrentParamSet);
					m_ComboIonPolarity.SelectedIndexChanged -= new EventHandler(OnComboEnumValueChange);
					IonPolarity[] choices = (m_CurrentParamSet[PSetExtractChrom.KeyIonPolarity] as EnumParameter<IonPolarity>).ValueChoices;
					System.Collections.Generic.List<IonPolarity> list = new System.Collections.Generic.List<IonPolarity>(choices);
					if(list.Contains(m_CurrentParamSet.IonPolarityFilter))
					{
						m_ComboIonPolarity.SelectedItem = BaseUtilities.GetEnumString(m_CurrentParamSet.IonPolarityFilter, DataValueType.Undefined, StringType.DisplayName, StringCasing.TitleCase, true);
					}
					else
					{
						// Just select the first element and it will update temp value as well
						m_ComboIonPolarity.SelectedIndex = 0; 
						(m_CurrentParamSet[PSetExtractChrom.KeyIonPolarity] as EnumParameter<IonPolarity>).Value = choices[0];
					}
					m_ComboIonPolarity.SelectedIndexChanged += new EventHandler(OnComboEnumValueChange);
				}
				else if(changedParamKeys[i] == PSetExtractChrom.KeyMzOfInterestFilter)
				{
					// For plain MS scans the combo becomes the scan-segment selector, with label
					// and Tag switched before SetScanSegments fills it.
					if(m_CurrentParamSet.MSScanTypeFilter == MSScanType.MS)
					{
						m_ComboMzOfInterest.Tag = PSetExtractChrom.KeyScanSegmentNumber;
						m_LabelMZOfInterest.Text = m_CurrentParamSet[PSetExtractChrom.KeyScanSegmentNumber].DisplayName;
						SetScanSegments(m_CurrentParamSet);
					}
					else
					{
						// Otherwise the remembered scan-segment text for this level is turned back
						// into a range, kept only if it fits the file's method numbers, and the
						// combo is rebuilt for m/z of interest.
						m_CurrentParamSet.ExtractOneChromatogramPerScanSegment = false;
						IRange scanSegRange;
						if(m_CurrentParamSet.MSLevelFilter == MSLevel.MS2)
						{
							scanSegRange = CreateScanSegmentRange(m_TempValues[2,1]);
						}
                        else if (m_CurrentParamSet.MSLevelFilter == MSLevel.MS1)
                        {
                            scanSegRange = CreateScanSegmentRange(m_TempValues[1,1]);
                        }
						else
						{
							scanSegRange = CreateScanSegmentRange(m_AnyStr);
						}
						UpdateScanSegments(scanSegRange);
						m_ComboMzOfInterest.Tag = PSetExtractChrom.KeyMzOfInterestFilter;
						m_LabelMZOfInterest.Text = m_CurrentParamSet[PSetExtractChrom.KeyMzOfInterestFilter].DisplayName;
						SetMzOfInterest(m_CurrentParamSet);
						
						// The remembered m/z text for this level is restored, all and any both
						// show as any, and the validator then writes that text into the set.
						if(m_CurrentParamSet.MSLevelFilter == MSLevel.MS2)
						{
							m_ComboMzOfInterest.Text = m_TempValues[2,0];
						}
                        else if (m_CurrentParamSet.MSLevelFilter == MSLevel.MS1)
                        {
                            m_ComboMzOfInterest.Text = m_TempValues[1,0];
                        }
						else
						{
							m_ComboMzOfInterest.Text = GetMzOfInterestStr(m_CurrentParamSet.MzOfInterestFilter, false);
						}
						if(m_ComboMzOfInterest.Text == m_AnyStr || m_ComboMzOfInterest.Text == m_AllStr)
						{
							m_ComboMzOfInterest.Text = m_AnyStr;
						}
						CancelEventArgs e = new CancelEventArgs();
						m_ComboMzOfInterest_Validating(m_ComboMzOfInterest, e);
					}
					// Cycle-sum visibility is recomputed after either branch, since it depends on
					// scan type and on the combo's text.
					SetDoCycleSumOption(m_CurrentParamSet);
				}
				else if(changedParamKeys[i] == PSetExtractChrom.KeyIncludeMassRange)
				{
					// Applicability of the mass range enables or disables the box; the label is
					// refreshed because the display name can change with it.
					if(false == m_CurrentParamSet[PSetExtractChrom.KeyIncludeMassRange].Applicable)
					{
						m_TextMassRange.Enabled = false;
						ClearIcons(m_TextMassRange);
					}
					else
					{
						m_TextMassRange.Enabled = true;
					}
					m_LabelMassRange.Text = m_CurrentParamSet[PSetExtractChrom.KeyIncludeMassRange].DisplayName;
				}
				else if(changedParamKeys[i] == PSetExtractChrom.KeySingleChromatogram)
				{
					if(m_CurrentParamSet.ChromatogramType == ChromType.SpectrumChrom)
					{
						m_CheckBoxMergeMasses.Visible = false;
						ClearIcons(m_CheckBoxMergeMasses);
						// Unless a plain MS scan with all segments is selected, the
						// one-chromatogram-per-segment flag is cleared for spectrum, BPC and EIC
						// types.
						if(false == (m_CurrentParamSet.MSScanTypeFilter == MSScanType.MS &&
							GetScanSegmentStr(m_CurrentParamSet.ScanSegmentNumber, m_CurrentParamSet.ExtractOneChromatogramPerScanSegment, false) == m_AllStr))
						{
							m_CurrentParamSet.ExtractOneChromatogramPerScanSegment = false;
						}
					}
					
					if(m_CurrentParamSet.ChromatogramType == ChromType.BPC)
					{
						m_CheckBoxMergeMasses.Visible = false;
						m_TextMassRange.Text = m_PrevBPCMassRange;
						CancelEventArgs cancelArgs = new CancelEventArgs();
						m_TextMassRange_Validating(m_TextMassRange, cancelArgs);
						if(false == (m_CurrentParamSet.MSScanTypeFilter == MSScanType.MS &&
							GetScanSegmentStr(m_CurrentParamSet.ScanSegmentNumber, m_CurrentParamSet.ExtractOneChromatogramPerScanSegment, false) == m_AllStr))
						{
							m_CurrentParamSet.ExtractOneChromatogramPerScanSegment = false;
						}
					}
					
					if(m_CurrentParamSet.ChromatogramType == ChromType.EIC)
					{
						// EIC and NLC show the merge-masses checkbox enabled and checked per the
						// set's value.
						m_CheckBoxMergeMasses.Checked = m_CurrentParamSet.SingleChromatogram;
						m_CheckBoxMergeMasses.Visible = true;
						m_CheckBoxMergeMasses.Enabled = true;
						m_TextMassRange.Text = m_PrevEICMassRange;
						CancelEventArgs cancelArgs = new CancelEventArgs();
						m_TextMassRange_Validating(m_TextMassRange, cancelArgs);
						if(false == (m_CurrentParamSet.MSScanTypeFilter == MSScanType.MS &&
							GetScanSegmentStr(m_CurrentParamSet.ScanSegmentNumber, m_CurrentParamSet.ExtractOneChromatogramPerScanSegment, false) == m_AllStr))
						{
							m_CurrentParamSet.ExtractOneChromatogramPerScanSegment = false;
						}
					}

					if(m_CurrentParamSet.ChromatogramType == ChromType.NLC)
					{
						m_CheckBoxMergeMasses.Checked = m_CurrentParamSet.SingleChromatogram;
						m_CheckBoxMergeMasses.Visible = true;
						m_CheckBoxMergeMasses.Enabled = true;
						m_TextMassRange.Text = m_PrevNLCMassRange;
						CancelEventArgs cancelArgs = new CancelEventArgs();
						m_TextMassRange_Validating(m_TextMassRange, cancelArgs);
					}

					// Now update the Mz of Interest as these params also determine the value.
					if(m_ComboMzOfInterest.Tag.ToString() == PSetExtractChrom.KeyMzOfInterestFilter)
					{
						m_ComboMzOfInterest.Text = GetMzOfInterestStr(m_CurrentParamSet.MzOfInterestFilter, false);
					}
					else if(m_ComboMzOfInterest.Tag.ToString() == PSetExtractChrom.KeyScanSegmentNumber)
					{
						m_ComboMzOfInterest.Text = GetScanSegmentStr(m_CurrentParamSet.ScanSegmentNumber, m_CurrentParamSet.ExtractOneChromatogramPerScanSegment, false);
					}
				}
				else if(changedParamKeys[i] == PSetExtractChrom.KeyDoCycleSum)
				{
					// Controls are shown or hidden first, then cycle-sum visibility, so the SIM
					// and MRM rules see the current layout.
					ShowHideControls();
					SetDoCycleSumOption(m_CurrentParamSet);
					// MRM or SIM showing all forces the per-segment flag on and cycle sum off,
					// overriding the reported change.
					if((m_CurrentParamSet.ChromatogramType == ChromType.MRMChrom && m_ComboTransition.Text == Properties.Resources.str_Transition_All)
						|| (m_CurrentParamSet.ChromatogramType == ChromType.SIMIonChrom && m_comboSimIons.Text == Properties.Resources.str_Transition_All))
					{
						m_CurrentParamSet.ExtractOneChromatogramPerScanSegment = true;
						m_CurrentParamSet.DoCycleSum = false;
						m_ChkBoxDoCycleSum.Checked = false;
					}
				}
				else if(changedParamKeys[i] == PSetExtractChrom.KeyChromatogramType)
				{
					// Spectrum, total-ion, relative total-ion and AccuMZ chromatograms make cycle
					// sum not applicable.
					if(m_CurrentParamSet.ChromatogramType == ChromType.SpectrumChrom ||
					   m_CurrentParamSet.ChromatogramType == ChromType.TotalIonChrom ||
					   m_CurrentParamSet.ChromatogramType == ChromType.RelTotalIonChrom ||
					   m_CurrentParamSet.ChromatogramType == ChromType.AccuMZChrom)
					{
						m_CurrentParamSet[PSetExtractChrom.KeyDoCycleSum].Applicable = false;
					}
				}
                else if(changedParamKeys[i] == PSetExtractChrom.KeyChargeStateLimit) 
                {
                    // The charge-state field and its label follow the parameter's applicability.
                    if (m_CurrentParamSet[PSetExtractChrom.KeyChargeStateLimit].Applicable)
					{
						m_labelChargeStateLimit.Visible = true;
						m_textChargeStateLimits.Visible = true;
					}
                    else
					{
						m_labelChargeStateLimit.Visible = false;
						m_textChargeStateLimits.Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// This method shows and hides controls corresponding to sim ions and transitions chromatogram.
		/// </summary>
		private void ShowHideControls()
		{
			// MRM shows the transition combo and hides the m/z and mass-range controls, clearing
			// their icons; the all text writes the all state back into the set.
			if(m_CurrentParamSet.ChromatogramType == ChromType.MRMChrom)
			{
				m_LabelMZOfInterest.Visible = false;
				m_ComboMzOfInterest.Visible = false;
				ClearIcons(m_ComboMzOfInterest);
				m_TextMassRange.Visible = false;
				ClearIcons(m_TextMassRange);
				m_CheckBoxMergeMasses.Visible = false;
				ClearIcons(m_CheckBoxMergeMasses);
				m_LabelMassRange.Visible = false;
				m_labelSimIons.Visible = false;
				m_comboSimIons.Visible = false;
				m_LabelTransition.Visible = true;
				m_ComboTransition.Visible = true;
				m_ComboTransition.Text = GetTransitionParameterStr(m_CurrentParamSet.MzOfInterestFilter, m_CurrentParamSet.IncludeMassRanges,
					false, m_CurrentParamSet.SingleMzExpansionMode, m_CurrentParamSet.ExtractOneChromatogramPerScanSegment);
				if(m_ComboTransition.Text == Properties.Resources.str_Transition_All)
				{
					FillParamsFromTransStr(Properties.Resources.str_Transition_All);
				}
			}
			else if(m_CurrentParamSet.ChromatogramType == ChromType.SIMIonChrom)
			{
				m_LabelMZOfInterest.Visible = false;
				m_ComboMzOfInterest.Visible = false;
				ClearIcons(m_ComboMzOfInterest);
				m_TextMassRange.Visible = false;
				ClearIcons(m_TextMassRange);
				m_CheckBoxMergeMasses.Visible = false;
				ClearIcons(m_CheckBoxMergeMasses);
				m_LabelMassRange.Visible = false;
				m_LabelTransition.Visible = false;
				m_ComboTransition.Visible = false;
				m_labelSimIons.Visible = true;
				m_comboSimIons.Visible = true;
				m_comboSimIons.Text = GetSimIonsStr(m_CurrentParamSet.IncludeMassRanges, m_CurrentParamSet.SingleMzExpansionMode);
				if(m_comboSimIons.Text == Properties.Resources.str_Transition_All)
				{
					FillParamFromSimIonsStr(Properties.Resources.str_Transition_All);
				}
			}
			else
			{
				// Every other type shows the m/z combo and mass-range box and hides both special
				// combos.
				m_LabelMZOfInterest.Visible = true;
				m_ComboMzOfInterest.Visible = true;
				m_TextMassRange.Visible = true;
				m_LabelMassRange.Visible = true;
				m_LabelTransition.Visible = false;
				m_labelSimIons.Visible = false;
				m_ComboTransition.Visible = false;
				m_comboSimIons.Visible = false;
			}
		}
		#endregion GUI Event Handling

		#region Change Checking

        /// <summary>
        /// This method processes a range collection.
        /// </summary>
        private void ProcessRangeCollForChange(RangeCollection currRangeColl, RangeCollection oriRangeColl, Control control)
        {
            // A disabled control is skipped and keeps its icons. Two empty collections count as
            // unchanged; otherwise AreMassRangesEqual decides.
            if (control.Enabled)
            {
                if (UIControlUtilities.CheckForEmptyRanges(currRangeColl) == UIControlUtilities.CheckForEmptyRanges(oriRangeColl) &&
                    UIControlUtilities.CheckForEmptyRanges(currRangeColl))
                {
                    m_ChangeProvider.SetError(control, String.Empty);
                    UIControlUtilities.SetToolTip(m_ToolTip, control, m_RangeFormatTooltip);
                }
                else if (false == UIControlUtilities.AreMassRangesEqual(currRangeColl, oriRangeColl))
                {
                    string paramSetVal;
                    // The change icon quotes the original value: the m/z filter reads any when
                    // empty, while an empty mass range is shown as Empty.
                    if (control.Tag.ToString() == PSetExtractChrom.KeyMzOfInterestFilter)
                    {
                        paramSetVal = GetMzOfInterestStr(oriRangeColl, true);
                    }
                    else
                    {
                        paramSetVal = oriRangeColl.ExtendedValueString(0, false);
                        if (paramSetVal == "")
                        {
                            paramSetVal = "Empty";
                        }
                    }

                    ClearIcons(control);
                    m_ChangeProvider.SetError(control,
                                                String.Format(CultureInfo.CurrentUICulture, Properties.Resources.ChangeProvider,
                                                               paramSetVal));
                    UIControlUtilities.SetToolTip(m_ToolTip, control, String.Format(CultureInfo.CurrentUICulture, Properties.Resources.ChangeProvider,
                                                               paramSetVal));
                }
                else
                {
                    m_ChangeProvider.SetError(control, String.Empty);
                    UIControlUtilities.SetToolTip(m_ToolTip, control, m_RangeFormatTooltip);
                }
            }
        }

        /// <summary>
        /// This method returns the transition string for the given precursor and product range collections.
        /// </summary>
        private string GetTransitionParameterStr(RangeCollection precursorRangeColl, RangeCollection productRangeColl, bool extended, SingleMzExpansionMode expansionMode, bool extractOneChromPerScanSeg)
		{
			// Either collection empty, or a center unreadable from either, reads as all; otherwise
			// the text is precursor and product centers joined by the arrow, in short or extended
			// form.
			string str = "";
			if(precursorRangeColl.IsEmpty() || productRangeColl.IsEmpty())
			{
				str = m_AllStr;
			}
			else
			{
				bool precursorFound = false;
				bool productFound = false;
				double precursorMz = GetCenterValFromRangeColl(precursorRangeColl, expansionMode, out precursorFound);
				double productMz = GetCenterValFromRangeColl(productRangeColl, expansionMode, out productFound);
				if(precursorFound && productFound)
				{
					str = CreateTransitionStr(precursorMz, productMz, extended);
				}
				else
				{
					str = m_AllStr;
				}
			}
			return str;
		}

		/// <summary>
		/// This method checks if the scan segment/ extract one chromatogram per scan segment parameters changes.
		/// </summary>
		private void ProcessScanSegmentChange()
		{
			// Short forms are compared, and the original's extended form is quoted in the change
			// icon and tooltip; a disabled combo just loses its icons.
			if(m_ComboMzOfInterest.Enabled)
			{
				string paramSetVal = GetScanSegmentStr(m_OriginalParamSet.ScanSegmentNumber, m_OriginalParamSet.ExtractOneChromatogramPerScanSegment, false);
				string userVal = GetScanSegmentStr(m_CurrentParamSet.ScanSegmentNumber, m_CurrentParamSet.ExtractOneChromatogramPerScanSegment, false);
				
				if(paramSetVal != userVal)
				{
					string extendedParamSetVal = GetScanSegmentStr(m_OriginalParamSet.ScanSegmentNumber, m_OriginalParamSet.ExtractOneChromatogramPerScanSegment, true);
					UIControlUtilities.ClearIcons(m_ComboMzOfInterest, m_ErrorProvider, m_ChangeProvider, m_WarningProvider, m_ToolTip);
					m_ChangeProvider.SetError(m_ComboMzOfInterest,
												String.Format(CultureInfo.CurrentUICulture, Properties.Resources.ChangeProvider,
																extendedParamSetVal));
					UIControlUtilities.SetToolTip(m_ToolTip, m_ComboMzOfInterest, String.Format(CultureInfo.CurrentUICulture, Properties.Resources.ChangeProvider,
				                                                            extendedParamSetVal));
				}
				else
				{
					m_ChangeProvider.SetError(m_ComboMzOfInterest, String.Empty);
					UIControlUtilities.SetToolTip(m_ToolTip, m_ComboMzOfInterest, String.Empty);
				}
			}
			else
			{
				ClearIcons(m_ComboMzOfInterest);
			}
		}

		/// <summary>
		/// Method compares a cached copy of the Current Parameter Set and the Original
		/// Parameter Set and checks for differences between these two Parameter Sets.
		/// If there are differences the method uses the Change Error Provider to display
		/// an indicator icon next to the GUI control that is displaying the item on the form.
		/// While setting the icon the method checks if the corresponding control is enabled.
		/// </summary>
		private void CheckForChangesAndSetIcon()
		{
			try
			{
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

                // All work is skipped when icons are off. Each range field's tooltip is reset to
                // the format hint before its change check may replace it.
                if (m_ShowErrorProviderIcons)
                {
                    UIControlUtilities.SetToolTip(m_ToolTip, m_TextMassRange, m_RangeFormatTooltip);
                    ProcessRangeCollForChange(m_CurrentParamSet.IncludeMassRanges, m_OriginalParamSet.IncludeMassRanges, m_TextMassRange);

                    UIControlUtilities.SetToolTip(m_ToolTip, m_ComboMzOfInterest, m_RangeFormatTooltip);
                    // Only the parameter the combo currently stands for is compared, chosen by its
                    // Tag.
                    if (m_ComboMzOfInterest.Tag.ToString() == PSetExtractChrom.KeyMzOfInterestFilter)
                    {
                        ProcessRangeCollForChange(m_CurrentParamSet.MzOfInterestFilter, m_OriginalParamSet.MzOfInterestFilter, m_ComboMzOfInterest);
                    }
                    else if (m_ComboMzOfInterest.Tag.ToString() == PSetExtractChrom.KeyScanSegmentNumber)
                    {
                        ProcessScanSegmentChange();
                    }

                    // Each enum check is handed the original value's display text, formatted the
                    // same way as the list items.
                    string paramSetVal = BaseUtilities.GetEnumString(m_OriginalParamSet.MSScanTypeFilter, DataValueType.Undefined, StringType.DisplayName, StringCasing.TitleCase, true);
                    UIControlUtilities.CheckForChangedParamAndSetIcon(m_CurrentParamSet, m_OriginalParamSet, m_ComboScanType, m_ErrorProvider, m_ChangeProvider, m_WarningProvider, paramSetVal, m_ToolTip);

                    paramSetVal = BaseUtilities.GetEnumString(m_OriginalParamSet.IonPolarityFilter, DataValueType.Undefined, StringType.DisplayName, StringCasing.TitleCase, true);
                    UIControlUtilities.CheckForChangedParamAndSetIcon(m_CurrentParamSet, m_OriginalParamSet, m_ComboIonPolarity, m_ErrorProvider, m_ChangeProvider, m_WarningProvider, paramSetVal, m_ToolTip);

                    paramSetVal = BaseUtilities.GetEnumString(m_OriginalParamSet.MSLevelFilter, DataValueType.Undefined, StringType.ShortDisplayName, StringCasing.Uppercase, true);
                    UIControlUtilities.CheckForChangedParamAndSetIcon(m_CurrentParamSet, m_OriginalParamSet, m_ComboMSLevel, m_ErrorProvider, m_ChangeProvider, m_WarningProvider, paramSetVal, m_ToolTip);

                    // Merge masses is compared only while its checkbox is enabled, while cycle sum
                    // is always compared.
                    if (m_CheckBoxMergeMasses.Enabled)
                    {
                        if (m_OriginalParamSet.SingleChromatogram)
                        {
                            paramSetVal = Properties.Resources.Checked;
                        }
                        else
                        {
                            paramSetVal = Properties.Resources.Unchecked;
                        }
                        UIControlUtilities.CheckForChangedParamAndSetIcon(m_CurrentParamSet, m_OriginalParamSet, m_CheckBoxMergeMasses, m_ErrorProvider, m_ChangeProvider, m_WarningProvider, paramSetVal, m_ToolTip);
                    }
                    if (m_OriginalParamSet.DoCycleSum)
                    {
                        paramSetVal = Properties.Resources.Checked;
                    }
                    else
                    {
                        paramSetVal = Properties.Resources.Unchecked;
                    }
                    UIControlUtilities.CheckForChangedParamAndSetIcon(m_CurrentParamSet, m_OriginalParamSet, m_ChkBoxDoCycleSum, m_ErrorProvider, m_ChangeProvider, m_WarningProvider, paramSetVal, m_ToolTip);

                    string oriTransitionStr = GetTransitionParameterStr(m_OriginalParamSet.MzOfInterestFilter, m_OriginalParamSet.IncludeMassRanges,
                        false, m_OriginalParamSet.SingleMzExpansionMode, m_OriginalParamSet.ExtractOneChromatogramPerScanSegment);
                    string currTransitionStr = GetTransitionParameterStr(m_CurrentParamSet.MzOfInterestFilter, m_CurrentParamSet.IncludeMassRanges,
                        false, m_CurrentParamSet.SingleMzExpansionMode, m_CurrentParamSet.ExtractOneChromatogramPerScanSegment);
                    // Transitions are compared by short text and the original's extended text is
                    // quoted; SIM ions quote the original's short text.
                    if (oriTransitionStr != currTransitionStr)
                    {
                        string extendedParamSetVal = GetTransitionParameterStr(m_OriginalParamSet.MzOfInterestFilter, m_OriginalParamSet.IncludeMassRanges,
                            true, m_OriginalParamSet.SingleMzExpansionMode, m_OriginalParamSet.ExtractOneChromatogramPerScanSegment);
                        UIControlUtilities.ClearIcons(m_ComboTransition, m_ErrorProvider, m_ChangeProvider, m_WarningProvider, m_ToolTip);
                        m_ChangeProvider.SetError(m_ComboTransition,
                                                    String.Format(CultureInfo.CurrentUICulture, Properties.Resources.ChangeProvider,
                                                                   extendedParamSetVal));
                        UIControlUtilities.SetToolTip(m_ToolTip, m_ComboTransition, String.Format(CultureInfo.CurrentUICulture, Properties.Resources.ChangeProvider,
                                                                   extendedParamSetVal));
                    }
                    else
                    {
                        m_ChangeProvider.SetError(m_ComboTransition, String.Empty);
                        UIControlUtilities.SetToolTip(m_ToolTip, m_ComboTransition, String.Empty);
                    }
                    string oriSimIonsStr = GetSimIonsStr(m_OriginalParamSet.IncludeMassRanges, m_OriginalParamSet.SingleMzExpansionMode);
                    string currSimIonsStr = GetSimIonsStr(m_CurrentParamSet.IncludeMassRanges, m_CurrentParamSet.SingleMzExpansionMode);
                    if (oriSimIonsStr != currSimIonsStr)
                    {
                        UIControlUtilities.ClearIcons(m_comboSimIons, m_ErrorProvider, m_ChangeProvider, m_WarningProvider, m_ToolTip);
                        string tempStr = String.Format(CultureInfo.CurrentUICulture, Properties.Resources.ChangeProvider, oriSimIonsStr);
                        m_ChangeProvider.SetError(m_comboSimIons, tempStr);
                        UIControlUtilities.SetToolTip(m_ToolTip, m_comboSimIons, tempStr);
                    }
                    else
                    {
                        m_ChangeProvider.SetError(m_comboSimIons, String.Empty);
                        UIControlUtilities.SetToolTip(m_ToolTip, m_comboSimIons, String.Empty);
                    }
                    
                    // Charge-state limits are compared only while the field is visible, which in
                    // practice means NLC.
                    if (m_textChargeStateLimits.Visible)
                    {
                        paramSetVal = GetChargeStateLimitString(m_OriginalParamSet.ChargeStateLimits, true);
                        UIControlUtilities.CheckForChangedParamAndSetIcon(m_CurrentParamSet, m_OriginalParamSet, m_textChargeStateLimits, m_ErrorProvider, m_ChangeProvider, m_WarningProvider, paramSetVal, m_ToolTip);
                    }

                }
            }
            finally
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Finish);
            }
        }

        /// <summary>
        /// This method checks if an individual parameter is valid and sets associated error providers.
        /// </summary>
        private void CheckValidation(string key, Control control)
        {
            // The failing parameter's message is stored in m_ErrorInfo even when icons are off, so
            // ErrorMessage reports the last failing parameter checked.
            if (!m_CurrentParamSet[key].IsValid)
            {
                m_ErrorInfo = m_CurrentParamSet[key].ValidationMessage;
                ClearIcons(control);
                if (m_ShowErrorProviderIcons)
                {
                    m_ErrorProvider.SetError(control, m_ErrorInfo);
                    UIControlUtilities.SetToolTip(m_ToolTip, control, m_ErrorInfo);
                }
            }
        }

        /// <summary>
		/// This method does very fast checking for validation errors by validating
		/// the Parameter Set. If it is valid the error state is reset. If it is not valid
		/// each parameter is checked individually and the error providers of the
		/// failing parameters are set.
		/// </summary>
		private void ValidateCurrentParameterSet()
		{
			try
			{
                Trace.WriteLineIf(ts.TraceInfo, Tm.Start);

                // The whole set is validated first; only on failure is each parameter checked in a
                // fixed order, with charge-state limits last. Controls whose parameters pass are
                // not cleared here, so their icons are cleared by ResetErrorState once the whole
                // set is valid.
                if (m_CurrentParamSet.Validate())
                {
                    ResetErrorState();
                }
                else
                {
                    CheckValidation(PSetExtractChrom.KeyMSScanType, m_ComboScanType);
                    CheckValidation(PSetExtractChrom.KeyMSLevelFilter, m_ComboMSLevel);
                    CheckValidation(PSetExtractChrom.KeyIonPolarity, m_ComboIonPolarity);
                    CheckValidation(PSetExtractChrom.KeySingleChromatogram, m_CheckBoxMergeMasses);
                    CheckValidation(PSetExtractChrom.KeyIncludeMassRange, m_TextMassRange);
                    if (m_ComboMzOfInterest.Tag.ToString() == PSetExtractChrom.KeyMzOfInterestFilter)
                    {
                        CheckValidation(PSetExtractChrom.KeyMzOfInterestFilter, m_ComboMzOfInterest);
                    }
                    else if (m_ComboMzOfInterest.Tag.ToString() == PSetExtractChrom.KeyScanSegmentNumber)
                    {
                        CheckValidation(PSetExtractChrom.KeyScanSegmentNumber, m_ComboMzOfInterest);
                    }
                    CheckValidation(PSetExtractChrom.KeyDoCycleSum, m_ChkBoxDoCycleSum);
                    CheckValidation(PSetExtractChrom.KeyChargeStateLimit, m_textChargeStateLimits);
                }
            }
            finally
            {
                Trace.WriteLineIf(ts.TraceInfo, Tm.Finish);
            }
		}

		/// <summary>
		/// This method does ad-hoc re-setting of errors so that previously set errors providers are
		/// cleared. eg. we set error in the ValidateCurrentParameterSet method but do not clear it
		/// in case we receive a Format Exception.
		/// </summary>
		private void ResetErrorState()
		{
			// Clears only the error provider's icons on the listed controls; change and warning
			// icons are left alone.
			if (m_ShowErrorProviderIcons)
			{
				this.m_ErrorProvider.SetError(m_TextMassRange, String.Empty);
				this.m_ErrorProvider.SetError(m_ComboScanType, String.Empty);
				this.m_ErrorProvider.SetError(m_ComboMzOfInterest, String.Empty);
				this.m_ErrorProvider.SetError(m_CheckBoxMergeMasses, String.Empty);
				this.m_ErrorProvider.SetError(m_ComboMSLevel, String.Empty);
				this.m_ErrorProvider.SetError(m_ComboIonPolarity, String.Empty);
				this.m_ErrorProvider.SetError(m_ChkBoxDoCycleSum, String.Empty);
			}
		}


        /// <summary>
        /// Clears all three providers and the tooltip for one control, but only while icons are
        /// shown.
        /// </summary>
        private void ClearIcons(Control control)
        {
            if (m_ShowErrorProviderIcons)
            {
                UIControlUtilities.ClearIcons(control, m_ErrorProvider, m_ChangeProvider, m_WarningProvider, m_ToolTip);
            }
        }
		#endregion Change Checking

        #region Timer Interaction

        /// <summary>
        /// Stops the warning timer; the validating handlers read a running timer as the sign that a
        /// warning on unchanged text must stay.
        /// </summary>
        private void m_Timer_Tick(object sender, EventArgs e)
        {
            if (m_ShowErrorProviderIcons)
            {
                m_Timer.Stop();
                m_Timer.Enabled = false;
            }
        }

        #endregion Timer Interaction

        #region Partial Data Change Event

        /// <summary>
        /// A key press in a field showing an error or warning clears its icons, restores the format
        /// tooltip for the two range fields and fires the event every time. Without icons the event
        /// fires only once per bound set, tracked by m_EventRaised.
        /// </summary>
        private void ThrowPartialDataChangeEvent(object sender, KeyPressEventArgs e)
        {
            Control control = sender as Control;
            if (m_ErrorProvider.GetError(control) != "" || m_WarningProvider.GetError(control) != "")
            {
                ClearIcons(control);
                if (control.Tag as string == PSetExtractChrom.KeyIncludeMassRange ||
                    control.Tag as string == PSetExtractChrom.KeyMzOfInterestFilter)
                {
                    UIControlUtilities.SetToolTip(m_ToolTip, control, m_RangeFormatTooltip);
                }
                // The event is raised through EventHelper asynchronously, with this control as
                // sender and empty arguments.
                EventHelper.FireEventAsynchronously(PartialDataChangeEvent, new object[] { this, EventArgs.Empty });
            }
            else if (false == m_EventRaised)
            {
                EventHelper.FireEventAsynchronously(PartialDataChangeEvent, new object[] { this, EventArgs.Empty });
                this.m_EventRaised = true;
            }
        }
        
        #endregion

		#region MZ Range Helpers
		/// <summary>
		/// An empty range reads as empty text; otherwise the range must be a MinMaxRange and its
		/// short or extended text is returned.
		/// </summary>
		private string GetChargeStateLimitString(IRange chargeStatelimit, bool extended)
		{
			string str;
			if(chargeStatelimit.IsEmpty())
			{
				str = "";
			}
			else
			{
				MinMaxRange range = chargeStatelimit as MinMaxRange;
				int dummy = 0;
				if(extended)
				{
					str = range.ExtendedValueString(false, out dummy);
				}
				else
				{
					str = range.ValueString(false, out dummy);
				}
			}
			return str;
		}

		/// <summary>
		/// Empty text gives an empty MinMaxRange carrying the present limits' units and precision,
		/// which the validator then rejects.
		/// </summary>
		private IRange CreateChargeStateRange(string userstring)
		{
			IRange limitRange;
			if(userstring == "")
			{
				limitRange = new MinMaxRange();
				limitRange.DataUnit = m_CurrentParamSet.ChargeStateLimits.DataUnit;
				limitRange.DataValueType = m_CurrentParamSet.ChargeStateLimits.DataValueType;
				limitRange.PrecisionType = m_CurrentParamSet.ChargeStateLimits.PrecisionType;
				limitRange.PrecisionDigits = m_CurrentParamSet.ChargeStateLimits.PrecisionDigits;
				return limitRange;
			}
			else
			{
				IRange temp = null;
				// Splits at dashes into at most four parts, so an empty token marks a leading
				// minus. "2" gives 2 to 2, "-2" gives -2, "1-3" gives 1 to 3, "-2-3" gives -2 to
				// 3, "2--3" gives 2 to -3 and "-2--3" gives -2 to -3. Any other three- or
				// four-part pattern throws FormatException.
				string[] tokens = userstring.Split(new char[]{'-'}, 4);
				double val;
				if(tokens.Length == 1)
				{
					val = Convert.ToDouble(tokens[0], CultureInfo.CurrentUICulture);
					temp = new MinMaxRange(val,val);
				}
				else if(tokens.Length == 2)
				{
					if(tokens[0] == "")
					{
						val = Convert.ToDouble(tokens[1], CultureInfo.CurrentUICulture);
						temp = new MinMaxRange(-val,-val);					
					}
					else
					{
						val = Convert.ToDouble(tokens[0], CultureInfo.CurrentUICulture);
						double secondVal = Convert.ToDouble(tokens[1], CultureInfo.CurrentUICulture);
						temp = new MinMaxRange(val,secondVal);
					}
				}
				else if(tokens.Length == 3)
				{
					if(tokens[0] == "")
					{
						val = Convert.ToDouble(tokens[1], CultureInfo.CurrentUICulture);
						double secondVal = Convert.ToDouble(tokens[2], CultureInfo.CurrentUICulture);
						temp = new MinMaxRange(-val,secondVal);
					}
					else
					{
						val = Convert.ToDouble(tokens[0], CultureInfo.CurrentUICulture);
						if(tokens[1] == "")
						{
							double secondVal = Convert.ToDouble(tokens[2], CultureInfo.CurrentUICulture);
							temp = new MinMaxRange(val,-secondVal);
						}
						else
						{
							throw (new FormatException());
						}
					}
				}
				else if(tokens.Length == 4)
				{
					if(tokens[0] == "" && tokens[2] == "")
					{
						val = Convert.ToDouble(tokens[1], CultureInfo.CurrentUICulture);
						double secondVal = Convert.ToDouble(tokens[3], CultureInfo.CurrentUICulture);
						temp = new MinMaxRange(-val,-secondVal);
					}
					else
					{
						throw (new FormatException());
					}
				}
				
				// Units and precision are copied from the present limits so the new range compares
				// cleanly with the original.
				temp.DataUnit = m_CurrentParamSet.ChargeStateLimits.DataUnit;
				temp.DataValueType = m_CurrentParamSet.ChargeStateLimits.DataValueType;
				temp.PrecisionType = m_CurrentParamSet.ChargeStateLimits.PrecisionType;
				temp.PrecisionDigits = m_CurrentParamSet.ChargeStateLimits.PrecisionDigits;
				return temp;
			}
		}

		/// <summary>
		/// Parses in width mode with zero width; every resulting range must be a CenterWidthRange
		/// of width 0, so an empty collection passes. Parse errors are not caught here and reach
		/// the caller's catch blocks.
		/// </summary>
		private bool ValidateMassRangeFormat(string userString)
		{
			bool returnVal = true;
			RangeCollection minMassRanges = UIControlUtilities.CreateRangeCollection(userString, 0, 0, 0, SingleMzExpansionMode.Width);
			for(int i=0; i< minMassRanges.Count; i++)
			{
				CenterWidthRange range = minMassRanges[i] as CenterWidthRange;
				if(range != null)
				{
					if(range.Width == 0.0)
					{
						continue;
					}
					else
					{
						returnVal = false;
						break;
					}
				}
				else
				{
					returnVal = false;
					break;
				}
			}
			return returnVal;
		}
		#endregion MZ Range Helpers

		#region Component Designer Generated Code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the container of designer components when called from Dispose, then lets
			// the base class release its own resources.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MSChromControl));
			this.m_LabelMSLevel = new System.Windows.Forms.Label();
			this.m_LabelIonPolarity = new System.Windows.Forms.Label();
			this.m_LabelMassRange = new System.Windows.Forms.Label();
			this.m_TextMassRange = new System.Windows.Forms.TextBox();
			this.m_CheckBoxMergeMasses = new System.Windows.Forms.CheckBox();
			this.m_ComboMSLevel = new System.Windows.Forms.ComboBox();
			this.m_ComboIonPolarity = new System.Windows.Forms.ComboBox();
			this.m_ChkBoxDoCycleSum = new System.Windows.Forms.CheckBox();
			this.m_LabelTransition = new System.Windows.Forms.Label();
			this.m_labelChargeStateLimit = new System.Windows.Forms.Label();
			this.m_textChargeStateLimits = new System.Windows.Forms.TextBox();
			this.m_comboSimIons = new System.Windows.Forms.ComboBox();
			this.m_ComboScanType = new System.Windows.Forms.ComboBox();
			this.m_LabelScanType = new System.Windows.Forms.Label();
			this.m_labelSimIons = new System.Windows.Forms.Label();
			this.m_ComboMzOfInterest = new System.Windows.Forms.ComboBox();
			this.m_LabelMZOfInterest = new System.Windows.Forms.Label();
			this.m_ComboTransition = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.m_ChangeProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_WarningProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// m_ChangeProvider
			// 
			resources.ApplyResources(this.m_ChangeProvider, "m_ChangeProvider");
			// 
			// m_ErrorProvider
			// 
			resources.ApplyResources(this.m_ErrorProvider, "m_ErrorProvider");
			// 
			// m_WarningProvider
			// 
			resources.ApplyResources(this.m_WarningProvider, "m_WarningProvider");
			// 
			// m_LabelMSLevel
			// 
			this.m_LabelMSLevel.AccessibleDescription = null;
			this.m_LabelMSLevel.AccessibleName = null;
			resources.ApplyResources(this.m_LabelMSLevel, "m_LabelMSLevel");
			this.m_ChangeProvider.SetError(this.m_LabelMSLevel, resources.GetString("m_LabelMSLevel.Error"));
			this.m_LabelMSLevel.Font = null;
			this.m_ErrorProvider.SetIconAlignment(this.m_LabelMSLevel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_LabelMSLevel.IconAlignment"))));
			this.m_ErrorProvider.SetIconPadding(this.m_LabelMSLevel, ((int)(resources.GetObject("m_LabelMSLevel.IconPadding"))));
			this.m_LabelMSLevel.Name = "m_LabelMSLevel";
			// 
			// m_LabelIonPolarity
			// 
			this.m_LabelIonPolarity.AccessibleDescription = null;
			this.m_LabelIonPolarity.AccessibleName = null;
			resources.ApplyResources(this.m_LabelIonPolarity, "m_LabelIonPolarity");
			this.m_ChangeProvider.SetError(this.m_LabelIonPolarity, resources.GetString("m_LabelIonPolarity.Error"));
			this.m_LabelIonPolarity.Font = null;
			this.m_ErrorProvider.SetIconAlignment(this.m_LabelIonPolarity, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_LabelIonPolarity.IconAlignment"))));
			this.m_WarningProvider.SetIconAlignment(this.m_LabelIonPolarity, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_LabelIonPolarity.IconAlignment1"))));
			this.m_ChangeProvider.SetIconPadding(this.m_LabelIonPolarity, ((int)(resources.GetObject("m_LabelIonPolarity.IconPadding"))));
			this.m_ErrorProvider.SetIconPadding(this.m_LabelIonPolarity, ((int)(resources.GetObject("m_LabelIonPolarity.IconPadding1"))));
			this.m_WarningProvider.SetIconPadding(this.m_LabelIonPolarity, ((int)(resources.GetObject("m_LabelIonPolarity.IconPadding2"))));
			this.m_LabelIonPolarity.Name = "m_LabelIonPolarity";
			// 
			// m_LabelMassRange
			// 
			this.m_LabelMassRange.AccessibleDescription = null;
			this.m_LabelMassRange.AccessibleName = null;
			resources.ApplyResources(this.m_LabelMassRange, "m_LabelMassRange");
			this.m_WarningProvider.SetError(this.m_LabelMassRange, resources.GetString("m_LabelMassRange.Error"));
			this.m_ChangeProvider.SetError(this.m_LabelMassRange, resources.GetString("m_LabelMassRange.Error1"));
			this.m_ErrorProvider.SetError(this.m_LabelMassRange, resources.GetString("m_LabelMassRange.Error2"));
			this.m_LabelMassRange.Font = null;
			this.m_ChangeProvider.SetIconAlignment(this.m_LabelMassRange, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_LabelMassRange.IconAlignment"))));
			this.m_ErrorProvider.SetIconAlignment(this.m_LabelMassRange, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_LabelMassRange.IconAlignment1"))));
			this.m_WarningProvider.SetIconAlignment(this.m_LabelMassRange, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_LabelMassRange.IconAlignment2"))));
			this.m_WarningProvider.SetIconPadding(this.m_LabelMassRange, ((int)(resources.GetObject("m_LabelMassRange.IconPadding"))));
			this.m_ChangeProvider.SetIconPadding(this.m_LabelMassRange, ((int)(resources.GetObject("m_LabelMassRange.IconPadding1"))));
			this.m_ErrorProvider.SetIconPadding(this.m_LabelMassRange, ((int)(resources.GetObject("m_LabelMassRange.IconPadding2"))));
			this.m_LabelMassRange.Name = "m_LabelMassRange";
			// 
			// m_TextMassRange
			// 
			this.m_TextMassRange.AccessibleDescription = null;
			this.m_TextMassRange.AccessibleName = null;
			resources.ApplyResources(this.m_TextMassRange, "m_TextMassRange");
			this.m_TextMassRange.BackgroundImage = null;
			this.m_ChangeProvider.SetError(this.m_TextMassRange, resources.GetString("m_TextMassRange.Error"));
			this.m_WarningProvider.SetError(this.m_TextMassRange, resources.GetString("m_TextMassRange.Error1"));
			this.m_ErrorProvider.SetError(this.m_TextMassRange, resources.GetString("m_TextMassRange.Error2"));
			this.m_TextMassRange.Font = null;
			this.m_WarningProvider.SetIconAlignment(this.m_TextMassRange, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_TextMassRange.IconAlignment"))));
			this.m_ErrorProvider.SetIconAlignment(this.m_TextMassRange, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_TextMassRange.IconAlignment1"))));
			this.m_ChangeProvider.SetIconAlignment(this.m_TextMassRange, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_TextMassRange.IconAlignment2"))));
			this.m_WarningProvider.SetIconPadding(this.m_TextMassRange, ((int)(resources.GetObject("m_TextMassRange.IconPadding"))));
			this.m_ChangeProvider.SetIconPadding(this.m_TextMassRange, ((int)(resources.GetObject("m_TextMassRange.IconPadding1"))));
			this.m_ErrorProvider.SetIconPadding(this.m_TextMassRange, ((int)(resources.GetObject("m_TextMassRange.IconPadding2"))));
			this.m_TextMassRange.Name = "m_TextMassRange";
			// 
			// m_CheckBoxMergeMasses
			// 
			this.m_CheckBoxMergeMasses.AccessibleDescription = null;
			this.m_CheckBoxMergeMasses.AccessibleName = null;
			resources.ApplyResources(this.m_CheckBoxMergeMasses, "m_CheckBoxMergeMasses");
			this.m_CheckBoxMergeMasses.BackgroundImage = null;
			this.m_ErrorProvider.SetError(this.m_CheckBoxMergeMasses, resources.GetString("m_CheckBoxMergeMasses.Error"));
			this.m_WarningProvider.SetError(this.m_CheckBoxMergeMasses, resources.GetString("m_CheckBoxMergeMasses.Error1"));
			this.m_ChangeProvider.SetError(this.m_CheckBoxMergeMasses, resources.GetString("m_CheckBoxMergeMasses.Error2"));
			this.m_CheckBoxMergeMasses.Font = null;
			this.m_WarningProvider.SetIconAlignment(this.m_CheckBoxMergeMasses, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_CheckBoxMergeMasses.IconAlignment"))));
			this.m_ErrorProvider.SetIconAlignment(this.m_CheckBoxMergeMasses, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_CheckBoxMergeMasses.IconAlignment1"))));
			this.m_ChangeProvider.SetIconAlignment(this.m_CheckBoxMergeMasses, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_CheckBoxMergeMasses.IconAlignment2"))));
			this.m_WarningProvider.SetIconPadding(this.m_CheckBoxMergeMasses, ((int)(resources.GetObject("m_CheckBoxMergeMasses.IconPadding"))));
			this.m_ChangeProvider.SetIconPadding(this.m_CheckBoxMergeMasses, ((int)(resources.GetObject("m_CheckBoxMergeMasses.IconPadding1"))));
			this.m_ErrorProvider.SetIconPadding(this.m_CheckBoxMergeMasses, ((int)(resources.GetObject("m_CheckBoxMergeMasses.IconPadding2"))));
			this.m_CheckBoxMergeMasses.Name = "m_CheckBoxMergeMasses";
			// 
			// m_ComboMSLevel
			// 
			this.m_ComboMSLevel.AccessibleDescription = null;
			this.m_ComboMSLevel.AccessibleName = null;
			resources.ApplyResources(this.m_ComboMSLevel, "m_ComboMSLevel");
			this.m_ComboMSLevel.BackgroundImage = null;
			this.m_ComboMSLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_ErrorProvider.SetError(this.m_ComboMSLevel, resources.GetString("m_ComboMSLevel.Error"));
			this.m_WarningProvider.SetError(this.m_ComboMSLevel, resources.GetString("m_ComboMSLevel.Error1"));
			this.m_ChangeProvider.SetError(this.m_ComboMSLevel, resources.GetString("m_ComboMSLevel.Error2"));
			this.m_ComboMSLevel.Font = null;
			this.m_ComboMSLevel.FormattingEnabled = true;
			this.m_ErrorProvider.SetIconAlignment(this.m_ComboMSLevel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ComboMSLevel.IconAlignment"))));
			this.m_WarningProvider.SetIconAlignment(this.m_ComboMSLevel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ComboMSLevel.IconAlignment1"))));
			this.m_ChangeProvider.SetIconAlignment(this.m_ComboMSLevel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ComboMSLevel.IconAlignment2"))));
			this.m_ErrorProvider.SetIconPadding(this.m_ComboMSLevel, ((int)(resources.GetObject("m_ComboMSLevel.IconPadding"))));
			this.m_WarningProvider.SetIconPadding(this.m_ComboMSLevel, ((int)(resources.GetObject("m_ComboMSLevel.IconPadding1"))));
			this.m_ChangeProvider.SetIconPadding(this.m_ComboMSLevel, ((int)(resources.GetObject("m_ComboMSLevel.IconPadding2"))));
			this.m_ComboMSLevel.Name = "m_ComboMSLevel";
			// 
			// m_ComboIonPolarity
			// 
			this.m_ComboIonPolarity.AccessibleDescription = null;
			this.m_ComboIonPolarity.AccessibleName = null;
			resources.ApplyResources(this.m_ComboIonPolarity, "m_ComboIonPolarity");
			this.m_ComboIonPolarity.BackgroundImage = null;
			this.m_ComboIonPolarity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_ErrorProvider.SetError(this.m_ComboIonPolarity, resources.GetString("m_ComboIonPolarity.Error"));
			this.m_ChangeProvider.SetError(this.m_ComboIonPolarity, resources.GetString("m_ComboIonPolarity.Error1"));
			this.m_WarningProvider.SetError(this.m_ComboIonPolarity, resources.GetString("m_ComboIonPolarity.Error2"));
			this.m_ComboIonPolarity.Font = null;
			this.m_ComboIonPolarity.FormattingEnabled = true;
			this.m_ChangeProvider.SetIconAlignment(this.m_ComboIonPolarity, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ComboIonPolarity.IconAlignment"))));
			this.m_ErrorProvider.SetIconAlignment(this.m_ComboIonPolarity, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ComboIonPolarity.IconAlignment1"))));
			this.m_WarningProvider.SetIconAlignment(this.m_ComboIonPolarity, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ComboIonPolarity.IconAlignment2"))));
			this.m_WarningProvider.SetIconPadding(this.m_ComboIonPolarity, ((int)(resources.GetObject("m_ComboIonPolarity.IconPadding"))));
			this.m_ErrorProvider.SetIconPadding(this.m_ComboIonPolarity, ((int)(resources.GetObject("m_ComboIonPolarity.IconPadding1"))));
			this.m_ChangeProvider.SetIconPadding(this.m_ComboIonPolarity, ((int)(resources.GetObject("m_ComboIonPolarity.IconPadding2"))));
			this.m_ComboIonPolarity.Name = "m_ComboIonPolarity";
			// 
			// m_ChkBoxDoCycleSum
			// 
			this.m_ChkBoxDoCycleSum.AccessibleDescription = null;
			this.m_ChkBoxDoCycleSum.AccessibleName = null;
			resources.ApplyResources(this.m_ChkBoxDoCycleSum, "m_ChkBoxDoCycleSum");
			this.m_ChkBoxDoCycleSum.BackgroundImage = null;
			this.m_ErrorProvider.SetError(this.m_ChkBoxDoCycleSum, resources.GetString("m_ChkBoxDoCycleSum.Error"));
			this.m_WarningProvider.SetError(this.m_ChkBoxDoCycleSum, resources.GetString("m_ChkBoxDoCycleSum.Error1"));
			this.m_ChangeProvider.SetError(this.m_ChkBoxDoCycleSum, resources.GetString("m_ChkBoxDoCycleSum.Error2"));
			this.m_ChkBoxDoCycleSum.Font = null;
			this.m_WarningProvider.SetIconAlignment(this.m_ChkBoxDoCycleSum, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ChkBoxDoCycleSum.IconAlignment"))));
			this.m_ErrorProvider.SetIconAlignment(this.m_ChkBoxDoCycleSum, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ChkBoxDoCycleSum.IconAlignment1"))));
			this.m_ChangeProvider.SetIconAlignment(this.m_ChkBoxDoCycleSum, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ChkBoxDoCycleSum.IconAlignment2"))));
			this.m_WarningProvider.SetIconPadding(this.m_ChkBoxDoCycleSum, ((int)(resources.GetObject("m_ChkBoxDoCycleSum.IconPadding"))));
			this.m_ChangeProvider.SetIconPadding(this.m_ChkBoxDoCycleSum, ((int)(resources.GetObject("m_ChkBoxDoCycleSum.IconPadding1"))));
			this.m_ErrorProvider.SetIconPadding(this.m_ChkBoxDoCycleSum, ((int)(resources.GetObject("m_ChkBoxDoCycleSum.IconPadding2"))));
			this.m_ChkBoxDoCycleSum.Name = "m_ChkBoxDoCycleSum";
			this.m_ChkBoxDoCycleSum.UseVisualStyleBackColor = true;
			// 
			// m_LabelTransition
			// 
			this.m_LabelTransition.AccessibleDescription = null;
			this.m_LabelTransition.AccessibleName = null;
			resources.ApplyResources(this.m_LabelTransition, "m_LabelTransition");
			this.m_WarningProvider.SetError(this.m_LabelTransition, resources.GetString("m_LabelTransition.Error"));
			this.m_ChangeProvider.SetError(this.m_LabelTransition, resources.GetString("m_LabelTransition.Error1"));
			this.m_ErrorProvider.SetError(this.m_LabelTransition, resources.GetString("m_LabelTransition.Error2"));
			this.m_LabelTransition.Font = null;
			this.m_ChangeProvider.SetIconAlignment(this.m_LabelTransition, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_LabelTransition.IconAlignment"))));
			this.m_ErrorProvider.SetIconAlignment(this.m_LabelTransition, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_LabelTransition.IconAlignment1"))));
			this.m_WarningProvider.SetIconAlignment(this.m_LabelTransition, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_LabelTransition.IconAlignment2"))));
			this.m_ChangeProvider.SetIconPadding(this.m_LabelTransition, ((int)(resources.GetObject("m_LabelTransition.IconPadding"))));
			this.m_ErrorProvider.SetIconPadding(this.m_LabelTransition, ((int)(resources.GetObject("m_LabelTransition.IconPadding1"))));
			this.m_WarningProvider.SetIconPadding(this.m_LabelTransition, ((int)(resources.GetObject("m_LabelTransition.IconPadding2"))));
			this.m_LabelTransition.Name = "m_LabelTransition";
			// 
			// m_labelChargeStateLimit
			// 
			this.m_labelChargeStateLimit.AccessibleDescription = null;
			this.m_labelChargeStateLimit.AccessibleName = null;
			resources.ApplyResources(this.m_labelChargeStateLimit, "m_labelChargeStateLimit");
			this.m_WarningProvider.SetError(this.m_labelChargeStateLimit, resources.GetString("m_labelChargeStateLimit.Error"));
			this.m_ChangeProvider.SetError(this.m_labelChargeStateLimit, resources.GetString("m_labelChargeStateLimit.Error1"));
			this.m_ErrorProvider.SetError(this.m_labelChargeStateLimit, resources.GetString("m_labelChargeStateLimit.Error2"));
			this.m_labelChargeStateLimit.Font = null;
			this.m_ChangeProvider.SetIconAlignment(this.m_labelChargeStateLimit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_labelChargeStateLimit.IconAlignment"))));
			this.m_ErrorProvider.SetIconAlignment(this.m_labelChargeStateLimit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_labelChargeStateLimit.IconAlignment1"))));
			this.m_WarningProvider.SetIconAlignment(this.m_labelChargeStateLimit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_labelChargeStateLimit.IconAlignment2"))));
			this.m_ChangeProvider.SetIconPadding(this.m_labelChargeStateLimit, ((int)(resources.GetObject("m_labelChargeStateLimit.IconPadding"))));
			this.m_ErrorProvider.SetIconPadding(this.m_labelChargeStateLimit, ((int)(resources.GetObject("m_labelChargeStateLimit.IconPadding1"))));
			this.m_WarningProvider.SetIconPadding(this.m_labelChargeStateLimit, ((int)(resources.GetObject("m_labelChargeStateLimit.IconPadding2"))));
			this.m_labelChargeStateLimit.Name = "m_labelChargeStateLimit";
			// 
			// m_textChargeStateLimits
			// 
			this.m_textChargeStateLimits.AccessibleDescription = null;
			this.m_textChargeStateLimits.AccessibleName = null;
			resources.ApplyResources(this.m_textChargeStateLimits, "m_textChargeStateLimits");
			this.m_textChargeStateLimits.BackgroundImage = null;
			this.m_ChangeProvider.SetError(this.m_textChargeStateLimits, resources.GetString("m_textChargeStateLimits.Error"));
			this.m_WarningProvider.SetError(this.m_textChargeStateLimits, resources.GetString("m_textChargeStateLimits.Error1"));
			this.m_ErrorProvider.SetError(this.m_textChargeStateLimits, resources.GetString("m_textChargeStateLimits.Error2"));
			this.m_textChargeStateLimits.Font = null;
			this.m_WarningProvider.SetIconAlignment(this.m_textChargeStateLimits, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_textChargeStateLimits.IconAlignment"))));
			this.m_ErrorProvider.SetIconAlignment(this.m_textChargeStateLimits, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_textChargeStateLimits.IconAlignment1"))));
			this.m_ChangeProvider.SetIconAlignment(this.m_textChargeStateLimits, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_textChargeStateLimits.IconAlignment2"))));
			this.m_WarningProvider.SetIconPadding(this.m_textChargeStateLimits, ((int)(resources.GetObject("m_textChargeStateLimits.IconPadding"))));
			this.m_ChangeProvider.SetIconPadding(this.m_textChargeStateLimits, ((int)(resources.GetObject("m_textChargeStateLimits.IconPadding1"))));
			this.m_ErrorProvider.SetIconPadding(this.m_textChargeStateLimits, ((int)(resources.GetObject("m_textChargeStateLimits.IconPadding2"))));
			this.m_textChargeStateLimits.Name = "m_textChargeStateLimits";
			// 
			// m_comboSimIons
			// 
			this.m_comboSimIons.AccessibleDescription = null;
			this.m_comboSimIons.AccessibleName = null;
			resources.ApplyResources(this.m_comboSimIons, "m_comboSimIons");
			this.m_comboSimIons.BackgroundImage = null;
			this.m_ErrorProvider.SetError(this.m_comboSimIons, resources.GetString("m_comboSimIons.Error"));
			this.m_ChangeProvider.SetError(this.m_comboSimIons, resources.GetString("m_comboSimIons.Error1"));
			this.m_WarningProvider.SetError(this.m_comboSimIons, resources.GetString("m_comboSimIons.Error2"));
			this.m_comboSimIons.Font = null;
			this.m_comboSimIons.FormattingEnabled = true;
			this.m_ChangeProvider.SetIconAlignment(this.m_comboSimIons, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_comboSimIons.IconAlignment"))));
			this.m_ErrorProvider.SetIconAlignment(this.m_comboSimIons, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_comboSimIons.IconAlignment1"))));
			this.m_WarningProvider.SetIconAlignment(this.m_comboSimIons, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_comboSimIons.IconAlignment2"))));
			this.m_WarningProvider.SetIconPadding(this.m_comboSimIons, ((int)(resources.GetObject("m_comboSimIons.IconPadding"))));
			this.m_ErrorProvider.SetIconPadding(this.m_comboSimIons, ((int)(resources.GetObject("m_comboSimIons.IconPadding1"))));
			this.m_ChangeProvider.SetIconPadding(this.m_comboSimIons, ((int)(resources.GetObject("m_comboSimIons.IconPadding2"))));
			this.m_comboSimIons.Name = "m_comboSimIons";
			// 
			// m_ComboScanType
			// 
			this.m_ComboScanType.AccessibleDescription = null;
			this.m_ComboScanType.AccessibleName = null;
			resources.ApplyResources(this.m_ComboScanType, "m_ComboScanType");
			this.m_ComboScanType.BackgroundImage = null;
			this.m_ComboScanType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_ErrorProvider.SetError(this.m_ComboScanType, resources.GetString("m_ComboScanType.Error"));
			this.m_ChangeProvider.SetError(this.m_ComboScanType, resources.GetString("m_ComboScanType.Error1"));
			this.m_WarningProvider.SetError(this.m_ComboScanType, resources.GetString("m_ComboScanType.Error2"));
			this.m_ComboScanType.Font = null;
			this.m_ComboScanType.FormattingEnabled = true;
			this.m_ChangeProvider.SetIconAlignment(this.m_ComboScanType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ComboScanType.IconAlignment"))));
			this.m_ErrorProvider.SetIconAlignment(this.m_ComboScanType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ComboScanType.IconAlignment1"))));
			this.m_WarningProvider.SetIconAlignment(this.m_ComboScanType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ComboScanType.IconAlignment2"))));
			this.m_WarningProvider.SetIconPadding(this.m_ComboScanType, ((int)(resources.GetObject("m_ComboScanType.IconPadding"))));
			this.m_ErrorProvider.SetIconPadding(this.m_ComboScanType, ((int)(resources.GetObject("m_ComboScanType.IconPadding1"))));
			this.m_ChangeProvider.SetIconPadding(this.m_ComboScanType, ((int)(resources.GetObject("m_ComboScanType.IconPadding2"))));
			this.m_ComboScanType.Name = "m_ComboScanType";
			// 
			// m_LabelScanType
			// 
			this.m_LabelScanType.AccessibleDescription = null;
			this.m_LabelScanType.AccessibleName = null;
			resources.ApplyResources(this.m_LabelScanType, "m_LabelScanType");
			this.m_WarningProvider.SetError(this.m_LabelScanType, resources.GetString("m_LabelScanType.Error"));
			this.m_ChangeProvider.SetError(this.m_LabelScanType, resources.GetString("m_LabelScanType.Error1"));
			this.m_ErrorProvider.SetError(this.m_LabelScanType, resources.GetString("m_LabelScanType.Error2"));
			this.m_LabelScanType.Font = null;
			this.m_ChangeProvider.SetIconAlignment(this.m_LabelScanType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_LabelScanType.IconAlignment"))));
			this.m_ErrorProvider.SetIconAlignment(this.m_LabelScanType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_LabelScanType.IconAlignment1"))));
			this.m_WarningProvider.SetIconAlignment(this.m_LabelScanType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_LabelScanType.IconAlignment2"))));
			this.m_ChangeProvider.SetIconPadding(this.m_LabelScanType, ((int)(resources.GetObject("m_LabelScanType.IconPadding"))));
			this.m_ErrorProvider.SetIconPadding(this.m_LabelScanType, ((int)(resources.GetObject("m_LabelScanType.IconPadding1"))));
			this.m_WarningProvider.SetIconPadding(this.m_LabelScanType, ((int)(resources.GetObject("m_LabelScanType.IconPadding2"))));
			this.m_LabelScanType.Name = "m_LabelScanType";
			// 
			// m_labelSimIons
			// 
			this.m_labelSimIons.AccessibleDescription = null;
			this.m_labelSimIons.AccessibleName = null;
			resources.ApplyResources(this.m_labelSimIons, "m_labelSimIons");
			this.m_WarningProvider.SetError(this.m_labelSimIons, resources.GetString("m_labelSimIons.Error"));
			this.m_ChangeProvider.SetError(this.m_labelSimIons, resources.GetString("m_labelSimIons.Error1"));
			this.m_ErrorProvider.SetError(this.m_labelSimIons, resources.GetString("m_labelSimIons.Error2"));
			this.m_labelSimIons.Font = null;
			this.m_ChangeProvider.SetIconAlignment(this.m_labelSimIons, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_labelSimIons.IconAlignment"))));
			this.m_ErrorProvider.SetIconAlignment(this.m_labelSimIons, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_labelSimIons.IconAlignment1"))));
			this.m_WarningProvider.SetIconAlignment(this.m_labelSimIons, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_labelSimIons.IconAlignment2"))));
			this.m_ChangeProvider.SetIconPadding(this.m_labelSimIons, ((int)(resources.GetObject("m_labelSimIons.IconPadding"))));
			this.m_ErrorProvider.SetIconPadding(this.m_labelSimIons, ((int)(resources.GetObject("m_labelSimIons.IconPadding1"))));
			this.m_WarningProvider.SetIconPadding(this.m_labelSimIons, ((int)(resources.GetObject("m_labelSimIons.IconPadding2"))));
			this.m_labelSimIons.Name = "m_labelSimIons";
			// 
			// m_ComboMzOfInterest
			// 
			this.m_ComboMzOfInterest.AccessibleDescription = null;
			this.m_ComboMzOfInterest.AccessibleName = null;
			resources.ApplyResources(this.m_ComboMzOfInterest, "m_ComboMzOfInterest");
			this.m_ComboMzOfInterest.BackgroundImage = null;
			this.m_ErrorProvider.SetError(this.m_ComboMzOfInterest, resources.GetString("m_ComboMzOfInterest.Error"));
			this.m_ChangeProvider.SetError(this.m_ComboMzOfInterest, resources.GetString("m_ComboMzOfInterest.Error1"));
			this.m_WarningProvider.SetError(this.m_ComboMzOfInterest, resources.GetString("m_ComboMzOfInterest.Error2"));
			this.m_ComboMzOfInterest.Font = null;
			this.m_ComboMzOfInterest.FormattingEnabled = true;
			this.m_ChangeProvider.SetIconAlignment(this.m_ComboMzOfInterest, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ComboMzOfInterest.IconAlignment"))));
			this.m_ErrorProvider.SetIconAlignment(this.m_ComboMzOfInterest, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ComboMzOfInterest.IconAlignment1"))));
			this.m_WarningProvider.SetIconAlignment(this.m_ComboMzOfInterest, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ComboMzOfInterest.IconAlignment2"))));
			this.m_WarningProvider.SetIconPadding(this.m_ComboMzOfInterest, ((int)(resources.GetObject("m_ComboMzOfInterest.IconPadding"))));
			this.m_ErrorProvider.SetIconPadding(this.m_ComboMzOfInterest, ((int)(resources.GetObject("m_ComboMzOfInterest.IconPadding1"))));
			this.m_ChangeProvider.SetIconPadding(this.m_ComboMzOfInterest, ((int)(resources.GetObject("m_ComboMzOfInterest.IconPadding2"))));
			this.m_ComboMzOfInterest.Name = "m_ComboMzOfInterest";
			// 
			// m_LabelMZOfInterest
			// 
			this.m_LabelMZOfInterest.AccessibleDescription = null;
			this.m_LabelMZOfInterest.AccessibleName = null;
			resources.ApplyResources(this.m_LabelMZOfInterest, "m_LabelMZOfInterest");
			this.m_WarningProvider.SetError(this.m_LabelMZOfInterest, resources.GetString("m_LabelMZOfInterest.Error"));
			this.m_ChangeProvider.SetError(this.m_LabelMZOfInterest, resources.GetString("m_LabelMZOfInterest.Error1"));
			this.m_ErrorProvider.SetError(this.m_LabelMZOfInterest, resources.GetString("m_LabelMZOfInterest.Error2"));
			this.m_LabelMZOfInterest.Font = null;
			this.m_ChangeProvider.SetIconAlignment(this.m_LabelMZOfInterest, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_LabelMZOfInterest.IconAlignment"))));
			this.m_ErrorProvider.SetIconAlignment(this.m_LabelMZOfInterest, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_LabelMZOfInterest.IconAlignment1"))));
			this.m_WarningProvider.SetIconAlignment(this.m_LabelMZOfInterest, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_LabelMZOfInterest.IconAlignment2"))));
			this.m_ChangeProvider.SetIconPadding(this.m_LabelMZOfInterest, ((int)(resources.GetObject("m_LabelMZOfInterest.IconPadding"))));
			this.m_ErrorProvider.SetIconPadding(this.m_LabelMZOfInterest, ((int)(resources.GetObject("m_LabelMZOfInterest.IconPadding1"))));
			this.m_WarningProvider.SetIconPadding(this.m_LabelMZOfInterest, ((int)(resources.GetObject("m_LabelMZOfInterest.IconPadding2"))));
			this.m_LabelMZOfInterest.Name = "m_LabelMZOfInterest";
			// 
			// m_ComboTransition
			// 
			this.m_ComboTransition.AccessibleDescription = null;
			this.m_ComboTransition.AccessibleName = null;
			resources.ApplyResources(this.m_ComboTransition, "m_ComboTransition");
			this.m_ComboTransition.BackgroundImage = null;
			this.m_ErrorProvider.SetError(this.m_ComboTransition, resources.GetString("m_ComboTransition.Error"));
			this.m_ChangeProvider.SetError(this.m_ComboTransition, resources.GetString("m_ComboTransition.Error1"));
			this.m_WarningProvider.SetError(this.m_ComboTransition, resources.GetString("m_ComboTransition.Error2"));
			this.m_ComboTransition.Font = null;
			this.m_ComboTransition.FormattingEnabled = true;
			this.m_ChangeProvider.SetIconAlignment(this.m_ComboTransition, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ComboTransition.IconAlignment"))));
			this.m_ErrorProvider.SetIconAlignment(this.m_ComboTransition, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ComboTransition.IconAlignment1"))));
			this.m_WarningProvider.SetIconAlignment(this.m_ComboTransition, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ComboTransition.IconAlignment2"))));
			this.m_WarningProvider.SetIconPadding(this.m_ComboTransition, ((int)(resources.GetObject("m_ComboTransition.IconPadding"))));
			this.m_ErrorProvider.SetIconPadding(this.m_ComboTransition, ((int)(resources.GetObject("m_ComboTransition.IconPadding1"))));
			this.m_ChangeProvider.SetIconPadding(this.m_ComboTransition, ((int)(resources.GetObject("m_ComboTransition.IconPadding2"))));
			this.m_ComboTransition.Name = "m_ComboTransition";
			// 
			// MSChromControl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Controls.Add(this.m_labelSimIons);
			this.Controls.Add(this.m_ComboScanType);
			this.Controls.Add(this.m_ComboMzOfInterest);
			this.Controls.Add(this.m_LabelScanType);
			this.Controls.Add(this.m_ComboTransition);
			this.Controls.Add(this.m_ComboIonPolarity);
			this.Controls.Add(this.m_ComboMSLevel);
			this.Controls.Add(this.m_CheckBoxMergeMasses);
			this.Controls.Add(this.m_LabelMassRange);
			this.Controls.Add(this.m_LabelIonPolarity);
			this.Controls.Add(this.m_TextMassRange);
			this.Controls.Add(this.m_LabelMSLevel);
			this.Controls.Add(this.m_ChkBoxDoCycleSum);
			this.Controls.Add(this.m_LabelTransition);
			this.Controls.Add(this.m_textChargeStateLimits);
			this.Controls.Add(this.m_labelChargeStateLimit);
			this.Controls.Add(this.m_comboSimIons);
			this.Controls.Add(this.m_LabelMZOfInterest);
			this.m_WarningProvider.SetError(this, resources.GetString("$this.Error"));
			this.m_ErrorProvider.SetError(this, resources.GetString("$this.Error1"));
			this.m_ChangeProvider.SetError(this, resources.GetString("$this.Error2"));
			this.Font = null;
			this.m_ChangeProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
			this.m_WarningProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment1"))));
			this.m_ErrorProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment2"))));
			this.m_ErrorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
			this.m_ChangeProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding1"))));
			this.m_WarningProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding2"))));
			this.Name = "MSChromControl";
			this.Controls.SetChildIndex(this.m_LabelMZOfInterest, 0);
			this.Controls.SetChildIndex(this.m_comboSimIons, 0);
			this.Controls.SetChildIndex(this.m_labelChargeStateLimit, 0);
			this.Controls.SetChildIndex(this.m_textChargeStateLimits, 0);
			this.Controls.SetChildIndex(this.m_LabelTransition, 0);
			this.Controls.SetChildIndex(this.m_ChkBoxDoCycleSum, 0);
			this.Controls.SetChildIndex(this.m_LabelMSLevel, 0);
			this.Controls.SetChildIndex(this.m_TextMassRange, 0);
			this.Controls.SetChildIndex(this.m_LabelIonPolarity, 0);
			this.Controls.SetChildIndex(this.m_LabelMassRange, 0);
			this.Controls.SetChildIndex(this.m_CheckBoxMergeMasses, 0);
			this.Controls.SetChildIndex(this.m_ComboMSLevel, 0);
			this.Controls.SetChildIndex(this.m_ComboIonPolarity, 0);
			this.Controls.SetChildIndex(this.m_ComboTransition, 0);
			this.Controls.SetChildIndex(this.m_LabelScanType, 0);
			this.Controls.SetChildIndex(this.m_ComboMzOfInterest, 0);
			this.Controls.SetChildIndex(this.m_ComboScanType, 0);
			this.Controls.SetChildIndex(this.m_labelSimIons, 0);
			((System.ComponentModel.ISupportInitialize)(this.m_ChangeProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_WarningProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}


		//static public TraceSwitch for GUI debugging
		private static TraceSwitch ts = new TraceSwitch("MSChromControl","MSChromControl debugging");

		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label m_LabelMSLevel;
		private System.Windows.Forms.Label m_LabelIonPolarity;
		private System.Windows.Forms.Label m_LabelMassRange;
		private System.Windows.Forms.TextBox m_TextMassRange;
		private System.Windows.Forms.CheckBox m_CheckBoxMergeMasses;
		private System.Windows.Forms.ComboBox m_ComboMSLevel;
		private System.Windows.Forms.ComboBox m_ComboIonPolarity;
		private System.Windows.Forms.CheckBox m_ChkBoxDoCycleSum;
		private System.Windows.Forms.Label m_LabelTransition;
		private System.Windows.Forms.Label m_labelChargeStateLimit;
		private System.Windows.Forms.TextBox m_textChargeStateLimits;
		private System.Windows.Forms.ComboBox m_comboSimIons;

		private System.Windows.Forms.ComboBox m_ComboScanType;
		private System.Windows.Forms.Label m_LabelScanType;
		private System.Windows.Forms.Label m_labelSimIons;
		private ComboBox m_ComboMzOfInterest;
		private Label m_LabelMZOfInterest;
        private ComboBox m_ComboTransition;
		/// <summary>
		/// Mass-range text remembered per chromatogram type and put back into the box when the
		/// single-chromatogram key changes; written by PopulateUIControl, the mass-range validator
		/// and the transition validator.
		/// </summary>
		private string m_PrevEICMassRange = "";
		private string m_PrevBPCMassRange = "";
        private string m_PrevNLCMassRange = "";

        /// <summary>
        /// Icons and warning cancels are on until a caller sets ShowErrorProviderIcons to false.
        /// </summary>
        private bool m_ShowErrorProviderIcons = true;

        /// <summary>
        /// Tooltip shown on the range fields whenever no change or error text replaces it.
        /// </summary>
        private readonly string m_RangeFormatTooltip = Properties.Resources.MSChromControl_EnterRanges;
		/// <summary>
		/// The all text; it comes from the same resource string the code elsewhere compares against
		/// directly.
		/// </summary>
		private readonly string m_AllStr = Properties.Resources.str_Transition_All;
		/// <summary>
		/// The any text, used for an empty m/z filter and for an empty scan segment while one
		/// chromatogram per segment is off.
		/// </summary>
		private readonly string m_AnyStr = Properties.Resources.Any;
        private readonly string m_NLC = Properties.Resources.str_NLC;
		/// <summary>
		/// Per-MS-level memory of combo text: rows 1 and 2 for MS1 and MS2, columns for m/z of
		/// interest, scan segment and scan type.
		/// </summary>
		private string[,] m_TempValues = new string[3,3];

        private const string FORMAT_MZ_INTEREST = ".000";

	}
}
