/*
 * Adapts a pellaVo.WPF.gsEditGridViewVariable grid, held in gsG, to the gsAbstractEditBaseControl
 * model. Grid settings are stored in fields and copied into gsG by CreateComponent. AllowSorting
 * and AllowDeleting are also pushed to it live once it exists. Item operations forward to gsG. The
 * grid's button events, and the externally called RowChanged, are raised again as this class's own
 * events.
 */
using pellaVo.Persistence;
using System.Collections.Generic;
using System.Data;
using Wpf = pellaVo.WPF;
using System.Runtime.CompilerServices;

namespace pellaVo.Abstract
{
	//
	//  (WPF) Esto no necesita ninguna Clase especial
	// 
	public class gsAbstractEditGridViewVariable : gsAbstractEditBaseControl
	{
		protected gsEnum.gsGridViewScrollerBarModeEnum gridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.FullNormal;

		/// <summary>
		/// No backing field keeps this value, so it reads false and ignores writes until
		/// CreateComponent has built gsG.
		/// </summary>
		public bool Deleting
		{
			get
			{
				return (gsG != null) && gsG.Deleting;
			}
			set
			{
				if (gsG != null)
				{
					gsG.Deleting = value;
				}
			}
		}

		public bool AllowSorting
		{
			get
			{
				return allowSorting;
			}
			set
			{
				allowSorting = value;
				if (gsG != null)
				{
					gsG.AllowSorting = allowSorting;
				}
			}
		}

		/// <summary>
		/// Stored only; a change made after CreateComponent does not reach gsG. GridOrderMode,
		/// ElementClass and GridScrollerBarMode behave the same way.
		/// </summary>
		public gsEnum.ButtonsGridModeEnum ButtonsGridMode
		{
			get
			{
				return buttonsGridMode;
			}
			set
			{
				buttonsGridMode = value;
			}
		}

		public string ElementClass
		{
			get
			{
				return elementClass;
			}
			set
			{
				elementClass = value;
			}
		}

		public string GridItemsType
		{
			get
			{
				return gridItemsType;
			}
			set
			{
				gridItemsType = value;
			}
		}

		public gsEnum.gsGridOrderModeEnum GridOrderMode
		{
			get
			{
				return gridOrderMode;
			}
			set
			{
				gridOrderMode = value;
			}
		}

		public gsEnum.gsGridViewScrollerBarModeEnum GridScrollerBarMode
		{
			get
			{
				return gridScrollerBarMode;
			}
			set
			{
				gridScrollerBarMode = value;
			}
		}

		/// <summary>
		/// Goes straight to gsG, so reading or setting before CreateComponent throws a
		/// NullReferenceException. The setter replaces the whole list through ReplaceItems.
		/// </summary>
		public List<Wpf.gsGridViewItem> Items
		{
			get
			{
				return gsG.Items;
			}
			set
			{
				gsG.ReplaceItems(value);
			}
		}

		/// <summary>
		/// Defaults to true through allowDeleting.
		/// </summary>
		public bool AllowDeleting
		{
			get
			{
				return allowDeleting;
			}
			set
			{
				allowDeleting = value;
				if (gsG != null)
				{
					gsG.AllowDeleting = allowDeleting;
				}
			}
		}

		// Propiedades propias del control

		private bool allowDeleting = true;
		private gsEnum.ButtonsGridModeEnum buttonsGridMode;
		private string elementClass = "";
		private string gridItemsType;
		private Wpf.gsEditGridViewVariable gsG;
		private gsEnum.gsGridOrderModeEnum gridOrderMode;
		private bool allowSorting;

		public gsAbstractEditGridViewVariable() : base()
		{
		}

		public gsAbstractEditGridViewVariable(object theParent) : base(theParent)
		{
		}

		public void CreateComponent()
		{
			// Fields are copied between BeginInit and EndInit. RefreshDatabase is subscribed
			// before EndInit and the button handlers after it, and gsG.CreateComponent runs last,
			// once every setting is in place.
			gsG = new Wpf.gsEditGridViewVariable();
			gsG.BeginInit();
			gsG.Caption = Caption;
			gsG.Left = Left;
			gsG.Top = Top;
			gsG.Width = Width;
			gsG.Height = Height;
			gsG.OnlyRead = OnlyRead;
			gsG.Required = Required;
			gsG.DataSource = DataSource;
			gsG.Editor = Editor;
			gsG.Parent = Parent;
			gsG.ParentWindow = ParentWindow;
			gsG.ButtonsGridMode = ButtonsGridMode;
			gsG.GridOrderMode = GridOrderMode;
			gsG.AllowDeleting = AllowDeleting;
			gsG.AllowSorting = AllowSorting;
			gsG.GridScrollerBarMode = this.gridScrollerBarMode;
			gsG.OnRefreshDatabase += RefreshDatabase;

			gsG.ElementClass = ElementClass;

			gsG.EndInit();
			gsG.OnButtonsGridItemClick += gsG_OnButtonsGridItemClick;
			gsG.OnButtonsGridItemHoldClick += gsG_OnButtonsGridItemHoldClick;

			gsG.CreateComponent();
			SetInitialValue();
		}

		private void SetInitialValue()
		{
		}

		protected override void DestroyComponent()
		{
			base.DestroyComponent();
			// gsG is null when CreateComponent never ran.
			if (gsG != null)
			{
				gsG.Dispose();
			}
		}

		//
		// Metodos Publicos
		//

		public void AddItem(Wpf.gsGridViewItem item)
		{
			// This and the other item operations below have no null check, so they need
			// CreateComponent to have run first.
			gsG.AddItem(item);
		}

		public void ClearItems()
		{
			gsG.ClearItems();
		}

		public void ReplaceItems(List<Wpf.gsGridViewItem> Nuevo)
		{
			gsG.ReplaceItems(Nuevo);
		}

		public void RemoveItem(Wpf.gsGridViewItem gi)
		{
			gsG.RemoveItem(gi);
		}

		public void Freeze()
		{
			gsG.Freeze();
		}

		public void UnFreeze()
		{
			gsG.UnFreeze();
		}

		public void GotoItem(int position)
		{
			gsG.GotoItem(position);
		}

		public void GotoItem(Wpf.gsGridViewItem linea)
		{
			gsG.GotoItem(linea);
		}

		//*****************************************************
		//  Eventos que se invocan desde la capa de persistencia    
		//*****************************************************

		public event ButtonsGridItemClick OnButtonsGridItemClick;
		public event ButtonsGridItemHoldClick OnButtonsGridItemHoldClick;

		public delegate void ButtonsGridItemClick(object sender, string ButtonCodigo);

		public delegate void ButtonsGridItemHoldClick(object sender, string ButtonCodigo);

		/// <summary>
		/// The sender from the grid event is passed on unchanged rather than replaced with this
		/// wrapper; the click forwarder below does the same.
		/// </summary>
		private void gsG_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
		{
			if (this.OnButtonsGridItemHoldClick != null)
			{
				this.OnButtonsGridItemHoldClick(sender, ButtonCodigo);
			}
		}

		private void gsG_OnButtonsGridItemClick(object sender, string ButtonCodigo)
		{
			if (this.OnButtonsGridItemClick != null)
			{
				this.OnButtonsGridItemClick(sender, ButtonCodigo);
			}
		}

		public event RowChangedHandler OnRowChanged;

		public delegate void RowChangedHandler(object sender, DataRow rowchanged, DataRowState rowchangedstate);

		/// <summary>
		/// Unlike the button forwarders, this replaces the incoming sender with this, so
		/// OnRowChanged subscribers see the wrapper. Nothing happens when there are no subscribers.
		/// </summary>
		public void RowChanged(object sender, DataRow rowchanged, DataRowState rowchangedstate)
		{
			if (this.OnRowChanged != null)
			{
				this.OnRowChanged(this, rowchanged, rowchangedstate);
			}
		}

		public override object GetVisualObject()
		{
			return gsG;
		}
	}
}
