using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// The dialog to add or edit a startup parameter of a Sercos drive: an IDN of the drive's
	/// directory and the drive channel it is sent to.
	/// </summary>
	public class EthercatIDNSelect : EthercatSDOSelect
	{
		private readonly NumericUpDown _numChannel = new NumericUpDown();

		public EthercatIDNSelect()
		{
			Text = "Select IDN";
			_tbSubIndex.Visible = false;
			_numChannel.Name = "_numChannel";
			_numChannel.Bounds = _tbSubIndex.Bounds;
			Controls.Add(_numChannel);
		}

		public void SetFormData(SDOITEM item, int nbrChannel)
		{
			SetFormData(item, false);
			_numChannel.Minimum = 0;
			_numChannel.Maximum = nbrChannel > 0 ? nbrChannel - 1 : 0;
			_numChannel.Value = item.iSercosChannel <= _numChannel.Maximum ? item.iSercosChannel : 0;
		}

		public override void GetFormData(SDOITEM item)
		{
			base.GetFormData(item);
			item.usSubIndex = 0;
			item.bIsSercos3 = true;
			item.iSercosChannel = (int)_numChannel.Value;
		}
	}
}
