/*
 * WPF user-control base for layers, whose Start registers it with an imported skin manager and
 * whose Stop unregisters it. The skin manager comes from an MEF import, so both calls skip the
 * skin step when no import has been made. The configuration and state hooks return true without
 * doing anything, leaving real work to overriding subclasses.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Lornevia;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class LayerBase : UserControl, ILayer, ISkinUser, IPartRunControl
	{
		private string _parentViewName;

		/// <summary>
		/// Skin Manager
		/// </summary>
		[Import(typeof(ISkinManager))]
		public ISkinManager SkinManager { get; set; }

		public virtual ILayerViewModel ViewModel
		{
			// Casts DataContext directly: a null DataContext yields null, and a DataContext of any
			// other type throws InvalidCastException.
			get { return (ILayerViewModel)DataContext; }
		}

		public string ParentViewName
		{
			get { return _parentViewName; }
			set { _parentViewName = value; }
		}

		public string PartName
		{
			get { return string.Empty; }
		}

		#region IPartRunControl
		public virtual bool Start()
		{
			if (SkinManager != null)
			{
				SkinManager.Advice(this);
			}
			return true;
		}


		/// <summary>
		/// Pairs with Start, undoing the Advice registration through UnAdvice.
		/// </summary>
		public virtual bool Stop()
		{
			if (SkinManager != null)
			{
				SkinManager.UnAdvice(this);
			}
			return true;
		}


		public virtual bool LoadConfiguration(IHierarchicalParameterStg paramStg)
		{
			return true;
		}


		public virtual bool LoadState(IParamStg paramStg, bool isFactoryDefault)
		{
			return true;
		}


		public virtual bool SaveState(IParamStg paramStg)
		{
			return true;
		}
		#endregion

		#region ISkinUser
		public void InitializeSkin(ISkinManager skinManager)
		{

		}

		public void OnSkinChanged(object sender, System.EventArgs e)
		{
		}
		#endregion
	}
}
