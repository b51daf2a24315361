/*
 * Fills the interpretation list with the survey database's species. Initialize reads a stored row
 * order from the survey manager, gives each species a row, sorts the assignments by that row, and
 * adds one list item per assignment, linking each item to its assignment. PersistSortOrder writes
 * an order string back under the same parameter name, which the next Initialize reads.
 */
using System;
using System.Collections;
using GlacialComponents.Controls;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using ISpecies = Lornevia.CommonAndInterfaces.Interop.SurveyManagement.ISpecies;

namespace Lornevia.EchoSounderViews.SounderViewForms
{
	public partial class InterpretationControl
	{
		/// <summary>
		/// Builds one row per species of the survey database, in the stored sort order
		/// ("code,row;code,row"); species not in it follow in database order.
		/// </summary>
		private void Initialize()
		{
			this.speciesAssignments.Clear();
			ISurveyDatabase database = this.databaseManager as ISurveyDatabase;
			if(database == null)
				return;

			// Maps species code to row. A code listed twice keeps its last row, and pairs without
			// exactly two fields are skipped. A non-numeric field makes Int32.Parse throw.
			Hashtable rows = new Hashtable();
			IParameterProvider provider = this.surveyManager as IParameterProvider;
			string sortOrder = provider == null ? null : provider.GetParameter(EKText.SpeciesSortOrderString) as string;
			if(sortOrder != null)
			{
				foreach(string pair in sortOrder.Split(';'))
				{
					string[] fields = pair.Split(',');
					if(fields.Length == 2)
						rows[Int32.Parse(fields[0])] = Int32.Parse(fields[1]);
				}
			}

			// Unlisted species are numbered from the count of stored pairs. With "5,1;9,0" and
			// species 9, 3, 5, species 3 gets row 2, and the list becomes 9, 5, 3.
			int next = rows.Count;
			foreach(ISpecies species in database.Species)
			{
				int row = rows.ContainsKey(species.SpeciesCode) ? (int)rows[species.SpeciesCode] : next++;
				this.speciesAssignments.Add(new SpeciesAssignmentInfo(species, this, species.Purpose, row));
			}
			this.speciesAssignments.Sort(new SortOrderComparer());

			foreach(SpeciesAssignmentInfo info in this.speciesAssignments)
			{
				GLItem item = this.glacialList1.Items.Add(info.CommonName);
				info.Item = item;
			}
		}

		/// <summary>
		/// Stores the row order with the survey manager.
		/// </summary>
		private void PersistSortOrder(string sortOrder)
		{
			IParameterProvider provider = this.surveyManager as IParameterProvider;
			if(provider != null)
				provider.SetParameter(EKText.SpeciesSortOrderString, sortOrder);
		}

		class SortOrderComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return ((SpeciesAssignmentInfo)x).SortOrder.CompareTo(((SpeciesAssignmentInfo)y).SortOrder);
			}
		}
	}
}
