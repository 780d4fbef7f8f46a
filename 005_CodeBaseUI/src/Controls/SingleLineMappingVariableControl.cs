using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CodeBase.Guids;
using CodeBase.Mappings;
using System.Linq;

namespace CodeBaseUI.Controls
{
	/// <summary>
	/// Summary description for SingleLineMappingVariableControl.
	/// </summary>
	public class SingleLineMappingVariableControl : UserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Stays null when no component manager exists, for example in the designer; members check
		/// it before use.
		/// </summary>
		ISingleLineIECTextEditor3 _editor;
		Panel _panel;
		Button _button;
		ToolTip toolTip;

		public SingleLineMappingVariableControl()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();

			//Create the underlying IEC Editor with Watch Variables Input Assistant Category

			toolTip = new System.Windows.Forms.ToolTip();

			// guard to avoid exception during instantiation without component manager
			if (ComponentManager.Singleton != null)
			{
				IInputAssistantCategory[] inputAssistantCategories = 
					new IInputAssistantCategory[]{ComponentManager.Singleton.CreateInstance<IInputAssistantCategory>(ObjectGuids.WatchVariablesInputAssistantCategoryGuid)};

				// Relies on the order in InitializeComponent: panel1 is added first, then the
				// input assistant button.
				_panel = (Controls[0]as Panel);
				_button = (Controls[1]as Button);
			
				_editor = ComponentManager.Singleton.CreateInstance<ISingleLineIECTextEditor3>(ObjectGuids.SingleLineIECTextEditorGuid);
				_editor.InputAssistantCategories = inputAssistantCategories;
				_editor.Font = _panel.Font;
				_editor.SetIntelliSenseItemsCallback(MappingVariableControlCommon.EditorIntellisenseItemsCallback);
			
				_editor.TextChanged +=new EventHandler(OnTextChanged);
				_editor.KeyDown+=new KeyEventHandler(OnKeyDown);
			
				_editor.Control.Dock = DockStyle.Fill;
			
				// The designer panel is emptied and takes the IEC editor control instead, filling
				// the whole panel.
				_panel.Tag = _editor;
				_panel.Controls.Clear();
				_panel.Controls.Add(_editor.Control);
				_panel.Controls[0].Focus();
			}
		}

		/// <summary>
		/// Indicates whether the value has been changed
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// The text within the control
		/// </summary>
		public override string Text 
		{
			get 
			{
				// Without an editor the control reports empty text and ignores writes.
				if (_editor != null)
				{
					return _editor.Text;
				}
				else
				{
					return string.Empty;
				}
			}

			set 
			{
				if(_editor != null)
				{
					_editor.Text = value;
				}
			}
		}

		/// <summary>
		/// A tooltip shared by all controls on the <see cref="SingleLineMappingVariableControl"/>
		/// </summary>
		public string ToolTip 
		{
			get { return toolTip.GetToolTip(this); }
			set 
			{
				// Sets the tip on every control nested in the panel, including the editor's inner
				// controls, so hovering anywhere in the text area shows it. The getter reads the
				// tip of this control itself.
				foreach (Control control in GetDescendantControls(panel1))
				{
					toolTip.SetToolTip(control, value);
				}
			}
		}

		/// <summary>
		/// See <see cref="Control.Select(bool, bool)"/>
		/// </summary>
		protected override void Select(bool directed, bool forward)
		{
			// Moves focus into the editor and puts the caret after the last character instead of
			// selecting the user control.
			if (_panel != null && _editor != null)
			{
				_panel.Controls[0].Focus();
				_editor.Select(_editor.Text.Length, 0);
			}
		}

		/// <summary>
		/// Gets the descendant controls of a control
		/// </summary>
		/// <param name="startControl">The control to get the descendants from</param>
		/// <returns>The descendant controls of the given control</returns>
		private static IEnumerable<Control> GetDescendantControls(Control startControl)
		{
			// Depth-first, each parent placed before its children.
			List<Control> descendants = new List<Control>();
			
			foreach (Control control in startControl.Controls.Cast<Control>())
			{
				descendants.Add(control);
				
				descendants.AddRange(GetDescendantControls(control));
			}
			
			return descendants;
		}

		private const string Tab = "\t";

		/// <summary>
		/// Sets the modified flag for the object
		/// </summary>
		/// <param name="sender">Who raised the event</param>
		/// <param name="e">Event arguments</param>
		private void OnTextChanged(object sender, EventArgs e)
		{
			string text = Text;
			
			// Tabs are stripped because Tab moves focus to the button rather than being typed;
			// writing Text raises TextChanged again, which then finds no tab.
			if (text.Contains(Tab))
			{
				Text = text.Replace(Tab, string.Empty);
			}
			
			if (ValueChanged != null)
			{
				ValueChanged(sender, e);
			}
		}

		// set the focus to the input assistent button
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// Tab in the editor jumps to the input assistant button.
			if(e.KeyCode == Keys.Tab && _button != null)
			{
				_button.Focus();
			}
		}

		/// <summary>
		/// Call the Input Assistant
		/// </summary>
		/// <param name="sender">Who raised the event</param>
		/// <param name="e">Event arguments</param>
		private void OnInputAssistantButtonClick(object sender, System.EventArgs e)
		{
			try
			{
				if (_editor != null)
				{
					// The chosen variable replaces the whole text.
					Text = MappingVariableControlCommon.TriggerInputAssistant(this);
				}
			}
			catch(System.NullReferenceException){}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
					// The tooltip is only disposed when the designer container exists.
					toolTip.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.inputAssistantButton = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// inputAssistantButton
			// 
			this.inputAssistantButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.inputAssistantButton.Location = new System.Drawing.Point(198, 0);
			this.inputAssistantButton.Name = "inputAssistantButton";
			this.inputAssistantButton.Size = new System.Drawing.Size(27, 20);
			this.inputAssistantButton.TabIndex = 1;
			this.inputAssistantButton.Text = "...";
			this.inputAssistantButton.UseVisualStyleBackColor = true;
			this.inputAssistantButton.Click += new System.EventHandler(this.OnInputAssistantButtonClick);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.SystemColors.Window;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(194, 20);
			this.panel1.TabIndex = 0;
			// 
			// SingleLineMappingVariableControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.inputAssistantButton);
			this.Name = "SingleLineMappingVariableControl";
			this.Size = new System.Drawing.Size(225, 20);
			this.ResumeLayout(false);

		}

        private Button inputAssistantButton;
        private Panel panel1;
        #endregion

    }
}
