/*
 * Builds a data-bound page: subclasses describe data sources, fields, views of nested editors,
 * actions and toolbars through the protected helpers, and this class turns them into live
 * components and tears them down again. CreateLayout runs the setup hooks in a fixed order and
 * then Run, which either redraws the page in place or opens a modal card for insert, edit or
 * custom use. Every ById lookup is find-or-create, so each id used during setup becomes an entry
 * in a shared list. Toolbar and editor buttons route through action groups into
 * gda_OnDataActionExecute, and card buttons save or discard every data source.
 */
using pellaVo.Abstract;
using pellaVo.Persistence;
using System;
using System.Collections.Generic;
using System.Data;

namespace pellaVo.Data
{
	/// <summary>
	/// Base class for pages: a subclass overrides the Create* hooks to register its sources,
	/// fields, editors and actions, and may override ViewInitialized, BeforeClose and the Manually*
	/// hooks to add or remove its own components around the generated ones.
	/// </summary>
	public class gsGenericData : gsAbstractPage
	{
		/// <summary>
		/// OneRecord changes two things: ActivateDataConnection passes true to each source, and
		/// CanClose saves pending changes before allowing a close; any other kind lets CanClose
		/// return true at once.
		/// </summary>
		protected gsEnum.gsGenericDataKindEnum gsGenericDataKind;
		/// <summary>
		/// Created by Run for Insert, Edit and Custom kinds; for Custom a non-null card means later
		/// Run calls swap views inside the same card instead of opening a new one.
		/// </summary>
		protected gsAbstractCard TheCard;
		/// <summary>
		/// Sources whose AfterFillDataTable is called after every card save or discard that
		/// succeeds on all DataSources.
		/// </summary>
		public List<gsGenericDataSource> DataSubscriptors;
        private bool ModificationsPending;

		/// <summary>
		/// Canvas that editors and toolbars are placed on; Run replaces it with the card's
		/// PhisicalObject when a card is opened, and GetGenericParent falls back to it for editors
		/// outside a tab page.
		/// </summary>
		private object parent;
		public object Parent
		{
			get
			{
				return parent;
			}
			set
			{
				this.parent = value;
			}
		}

		/// <summary>
		/// Window used as owner for messages, help and new data objects and passed to each
		/// component as ParentWindow; Run points it at the card window while a card is open and
		/// restores it afterwards.
		/// </summary>
		private object windowParent;
		public object WindowParent
		{
			get
			{
				return windowParent;
			}
			set
			{
				windowParent = value;
			}
		}

		/// <summary>
		/// Owner passed to the card constructor and to TheCard.Run; unlike WindowParent it is never
		/// swapped.
		/// </summary>
		private object cardParent;
		public object CardParent
		{
			get
			{
				return cardParent;
			}
			set
			{
				cardParent = value;
			}
		}
		
		/// <summary>
		/// Keys handed to gsLanguaje by the help click handler, so they name entries rather than
		/// final text.
		/// </summary>
		private string helpCaption;
		public string HelpCaption
		{
			get
			{
				return helpCaption;
			}
			set
			{
				helpCaption = value;
			}
		}

		private string helpMessage;
		public string HelpMessage
		{
			get
			{
				return helpMessage;
			}
			set
			{
				helpMessage = value;
			}
		}

		/// <summary>
		/// Selects the branch taken by Run, TheCard_OnButtonClick and the read-only rule for code
		/// fields in the Construct_* methods.
		/// </summary>
		private gsEnum.CardKind cardKind;
		public gsEnum.CardKind CardKind
		{
			get
			{
				return cardKind;
			}
			set
			{
				cardKind = value;
			}
		}

		private string cardCaption;
		public string CardCaption
		{
			get
			{
				return cardCaption;
			}
			set
			{
				cardCaption = value;
			}
		}

		/// <summary>
		/// Size of the card created by Run; only used for Insert, Edit and Custom kinds.
		/// </summary>
		private int cardWidth;
		public int CardWidth
		{
			get
			{
				return cardWidth;
			}
			set
			{
				cardWidth = value;
			}
		}

		private int cardHeight;
		public int CardHeight
		{
			get
			{
				return cardHeight;
			}
			set
			{
				cardHeight = value;
			}
		}

        private bool disposed = false;
        /// <summary>
        /// Every source looked up by id; GetDataSourceFindById appends to it, and Run, Refresh,
        /// CanClose, Close and the card buttons all walk the full list.
        /// </summary>
        public List<gsGenericDataSource> DataSources;
        protected List<gsGenericDataView> DataViews;
        protected List<gsGenericDataAction> DataActions;
        protected List<gsGenericDataFilter> DataFilters;
        protected List<gsGenericDataToolBar> DataToolBars;

        /// <summary>
        /// View whose editors are on screen; teardown code only removes this view's editors and the
        /// toolbars whose ViewId equals its Id.
        /// </summary>
        protected gsGenericDataView ActualView;

		public DataRow ActionedRow;

		/// <summary>
		/// All lists are created empty here so the find-or-create helpers can be called from the
		/// Create* hooks right away.
		/// </summary>
		public gsGenericData(object theParent)
		{
			this.Parent = theParent;

			DataSubscriptors = new List<gsGenericDataSource>();

			this.DataSources = new List<gsGenericDataSource>();
			this.DataViews = new List<gsGenericDataView>();
			this.DataActions = new List<gsGenericDataAction>();
			this.DataFilters = new List<gsGenericDataFilter>();
			this.DataToolBars = new List<gsGenericDataToolBar>();

		}

		public gsAbstractVirtualKeyboard VirtualKB;

		/// <summary>
		/// Runs teardown once and tells the GC no finalizer work is left.
		/// </summary>
		public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag is set even when disposing is false, so a second call never repeats teardown;
        /// the hooks run in Before, Resources, After order.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
					BeforeDisposing();
                    DisposeResources();
					AfterDisposing();
                }
            }
            disposed = true;
        }

		protected virtual void BeforeDisposing()
		{
			
		}

		protected virtual void AfterDisposing()
		{

		}

		/// <summary>
		/// Unlike CleanUpResources this walks every view, not only the active one, and also closes
		/// and destroys each source's table, so sources cannot be used after it.
		/// </summary>
		protected virtual void DisposeResources()
		{
			foreach (gsGenericDataView theView in DataViews)
			{
				foreach (gsEditor theEditor in theView.EditorCollection)
				{
					DestructEditor(theEditor);
				}
			}

			// Domains owned by fields are destroyed and nulled first so nothing holds them once
			// the table below is destroyed.
			foreach (gsGenericDataSource theDataSource in DataSources)
			{
				foreach (gsField theField in theDataSource.FieldCollection)
				{
					if (theField.FieldDomainObject != null)
					{						
						((gsDataDomain)theField.FieldDomainObject).Destroy();
						theField.FieldDomainObject = null;
					}
					if (theField.UnboundInfo != null)
					{						
						if (theField.UnboundInfo.Domain != null)
						{
							theField.UnboundInfo.Domain.Destroy();
							theField.UnboundInfo.Domain = null;
						}
						theField.UnboundInfo = null;
					}
				}
				
				// The table is closed before Destroy and the reference cleared, leaving each
				// source without a table.
				theDataSource.DatabaseTable.CloseDatabaseTable();
				theDataSource.DatabaseTable.Destroy();
				theDataSource.DatabaseTable = null;
			}

			// Only toolbars of the active view have a component; a failing Dispose is swallowed so
			// the remaining toolbars and the manual hook still run.
			foreach (gsGenericDataToolBar theDataToolBar in DataToolBars)
			{
				if (theDataToolBar.ViewId == ActualView.Id)
				{
					try
					{
						((gsAbstractEditBaseControl)theDataToolBar.Component).Dispose();
						theDataToolBar.Component = null;
					}
					catch
					{}
				}
			}

			ManuallyDestroyComponents();
		}

		/// <summary>
		/// Opens an 800 by 600 help window over WindowParent, with caption and message resolved
		/// through gsLanguaje from HelpCaption and HelpMessage.
		/// </summary>
		private void gsPI_OnPulseImageClick(object sender) 
		{
			gsAbstractHelpOnScreen gHoS = new gsAbstractHelpOnScreen(this.WindowParent, 800, 600);
			gHoS.Parent = this.WindowParent;
			gHoS.Caption = gsLanguaje.GetLanguajeString(this.HelpCaption);
			gHoS.Message = gsLanguaje.GetHelpString(this.HelpMessage);
			gHoS.Run();
		}

		/// <summary>
		/// The hook order matters: sources and actions must exist before fields and toolbars refer
		/// to them, since CreateDefaultToolBar looks actions up by code. The result of Run is
		/// returned unchanged.
		/// </summary>
		public virtual bool? CreateLayout(string id)
		{
			CreateDataConnection();
			CreateActions();
			CreateFilterBar();
			CreateFields();
			CreateToolBar();
			bool? theResult = Run(id);
			
			return theResult;
		}

		protected virtual void CreateFilterBar()
		{}

		protected virtual void CreateToolBar()
		{}

		protected virtual void CreateActions()
		{}

		protected virtual void CreateDataConnection()
		{}

		protected virtual void CreateFields()
		{}

		/// <summary>
		/// The id is used as the view id and, for Insert and Edit, also as the data source id whose
		/// Action_Insert or Action_Edit is called, so those views and sources must share an id.
		/// </summary>
		protected virtual bool? Run(string id)
		{
			switch (CardKind)
			{
				// In-place mode: the old view's editors and toolbars are removed one by one, each
				// failure swallowed, before the canvas is cleared and the new view is drawn on the
				// same Parent.
				case gsEnum.CardKind.None:
					if (ActualView != null)
					{
						foreach (gsEditor theEditor in ActualView.EditorCollection)
						{
							try
							{
								DestructEditor(theEditor);
							}
							catch
							{ }
						}

						foreach (gsGenericDataToolBar theDataToolBar in DataToolBars)
						{
							if (theDataToolBar.ViewId == ActualView.Id)
							{
								try
								{
									((gsAbstractEditBaseControl)theDataToolBar.Component).Dispose();
									theDataToolBar.Component = null;
								}
								catch
								{ }
							}
						}

						ManuallyDestroyComponents();
						gsAbstractCommon.ClearCanvas(Parent, 3);
					}

					// A missing view id yields a new empty view, so nothing is drawn rather than
					// an error.
					ActualView = GetDataViewFindById(id);

					// ActivateDataConnection skips already active sources, so calling Run again
					// only reconnects new ones.
					foreach (gsGenericDataSource theDataSource in DataSources)
					{
						ActivateDataConnection(theDataSource.Id);
					}

					// Null starts the editor tree walk at its root, which also triggers
					// ManuallyCreateComponents at the end.
					DisplayEditors(null);
					DisplayToolBars(id);
					ViewInitialized();

					return true;
					
				// Modal insert: the card is built and shown, the view is drawn onto it, a new row
				// is started, and RunDialog's result is returned after BeforeClose.
				case gsEnum.CardKind.Insert:
					TheCard = new gsAbstractCard(this.CardParent, this.CardWidth, this.CardHeight, gsEnum.CardKind.Insert);

					// The caller's window is kept so it can be disabled while the card is open and
					// restored as WindowParent afterwards; gsCommon.NoGray skips the disable and
					// enable.
					object oWindowParent = WindowParent;
					this.WindowParent = this.TheCard.PhisicalWindow;
					if (!gsCommon.NoGray)
					{
						pellaVo.Abstract.gsCore.DisableWindow(oWindowParent);
					}

					TheCard.OnButtonClick += new gsAbstractCard.ButtonHandler(TheCard_OnButtonClick);
					TheCard.Caption = CardCaption;
					TheCard.Kind = gsEnum.CardKind.Insert;
					TheCard.Run(this.CardParent);
					// Components created from here on go onto the card, because Construct_*
					// methods use Parent and WindowParent.
					Parent = TheCard.PhisicalObject;
					ActualView = GetDataViewFindById(id);

					foreach (gsGenericDataSource theDataSource in DataSources)
					{
						ActivateDataConnection(theDataSource.Id);
					}

					DisplayEditors(null);
					DisplayToolBars(id);					
					// The insert starts only after editors are bound, so the bound controls show
					// the new row.
					GetDataSourceFindById(id).Action_Insert();
					ViewInitialized();

					// Card buttons are handled by TheCard_OnButtonClick while this runs;
					// BeforeClose then runs before the caller's window is enabled again.
					bool? theCardResult = TheCard.RunDialog();
					BeforeClose();

					if (!gsCommon.NoGray)
					{
						pellaVo.Abstract.gsCore.EnableWindow(oWindowParent);
					}
					this.WindowParent = oWindowParent;

					return theCardResult;
					
				// Same sequence as Insert, except the card kind is Edit and the source enters edit
				// mode on its current row, which also makes code fields read-only in the
				// Construct_* methods.
				case gsEnum.CardKind.Edit:
					TheCard = new gsAbstractCard(this.CardParent, this.CardWidth, this.CardHeight, gsEnum.CardKind.Edit);

					object oWindowParent1 = WindowParent;
					WindowParent = TheCard.PhisicalWindow;
					if (!gsCommon.NoGray)
					{
						pellaVo.Abstract.gsCore.DisableWindow(oWindowParent1);
					}

					TheCard.OnButtonClick += new gsAbstractCard.ButtonHandler(TheCard_OnButtonClick);
					TheCard.Caption = CardCaption;
					TheCard.Kind = gsEnum.CardKind.Edit;
					TheCard.Run(this.CardParent);
					Parent = TheCard.PhisicalObject;
					ActualView = GetDataViewFindById(id);

					foreach (gsGenericDataSource theDataSource in DataSources)
					{
						ActivateDataConnection(theDataSource.Id);
					}

					DisplayEditors(null);
					DisplayToolBars(id);
					GetDataSourceFindById(id).Action_Edit();
					ViewInitialized();

					bool? theCardResult1 = TheCard.RunDialog();
					BeforeClose();

					if (!gsCommon.NoGray)
					{
						pellaVo.Abstract.gsCore.EnableWindow(oWindowParent1);
					}
					this.WindowParent = oWindowParent1;

					return theCardResult1;

				// Custom opens an unbound card on the first call and returns its dialog result;
				// later calls while TheCard is set replace the view inside it and return true.
				case gsEnum.CardKind.Custom:
					if (this.TheCard == null)
					{
						TheCard = new gsAbstractCard(this.CardParent, this.CardWidth, this.CardHeight, gsEnum.CardKind.Unbound);

						object oWindowParent3 = WindowParent;
						WindowParent = TheCard.PhisicalWindow;
						if (!gsCommon.NoGray)
						{
							pellaVo.Abstract.gsCore.DisableWindow(oWindowParent3);
						}

						TheCard.OnButtonClick += new gsAbstractCard.ButtonHandler(TheCard_OnButtonClick);
						TheCard.Caption = CardCaption;
						TheCard.Kind = gsEnum.CardKind.Unbound;
						TheCard.Run(this.CardParent);
						Parent = TheCard.PhisicalObject;
						ActualView = GetDataViewFindById(id);

						foreach (gsGenericDataSource theDataSource in DataSources)
						{
							ActivateDataConnection(theDataSource.Id);
						}

						DisplayEditors(null);
						DisplayToolBars(id);
						ViewInitialized();

						bool? theCardResult3 = TheCard.RunDialog();
						BeforeClose();

						if (!gsCommon.NoGray)
						{
							pellaVo.Abstract.gsCore.EnableWindow(oWindowParent3);
						}
						this.WindowParent = oWindowParent3;

						return theCardResult3;
					}
					else
					{
						// Each component is removed from the card canvas before disposal, since
						// the canvas is not cleared as in the None branch.
						if (ActualView != null)
						{
							foreach (gsEditor theEditor in ActualView.EditorCollection)
							{
								try
								{
									if (theEditor.ComponentReference != null)
									{
										gsAbstractCommon.RemoveFromCanvas(Parent, theEditor.ComponentReference);
									}
									DestructEditor(theEditor);
								}
								catch
								{ }
							}

							foreach (gsGenericDataToolBar theDataToolBar in DataToolBars)
							{
								if (theDataToolBar.ViewId == ActualView.Id)
								{
									try
									{
										if (theDataToolBar.Component != null)
										{
											gsAbstractCommon.RemoveFromCanvas(Parent, theDataToolBar.Component);
										}
										((gsAbstractEditBaseControl)theDataToolBar.Component).Dispose();
										theDataToolBar.Component = null;
									}
									catch
									{ }
								}
							}

							ManuallyDestroyComponents();
						}

						// From here the new view is built exactly as in the None branch, on the
						// existing card.
						ActualView = GetDataViewFindById(id);

						foreach (gsGenericDataSource theDataSource in DataSources)
						{
							ActivateDataConnection(theDataSource.Id);
						}

						DisplayEditors(null);
						DisplayToolBars(id);
						ViewInitialized();

						return true;
					}

				// Unlisted kinds draw nothing.
				default:
					return true;
			}
			
		}
		
		/// <summary>
		/// Called after editors, toolbars and, for cards, the insert or edit step are in place, so
		/// overrides can touch live components.
		/// </summary>
		protected virtual void ViewInitialized()
		{
			
		}

		/// <summary>
		/// Called by Run after the card dialog returns, before the caller's window is enabled
		/// again.
		/// </summary>
		public virtual void BeforeClose()
		{
									
		}

		/// <summary>
		/// Removes only what Run drew for the active view, swallowing each failure; data sources
		/// and their tables stay open.
		/// </summary>
		protected void CleanUpResources()
		{
			if (ActualView != null)
			{
				foreach (gsEditor theEditor in ActualView.EditorCollection)
				{
					try
					{
						DestructEditor(theEditor);
					}
					catch
					{ }
				}

				foreach (gsGenericDataToolBar theDataToolBar in DataToolBars)
				{
					if (theDataToolBar.ViewId == ActualView.Id)
					{
						try
						{
							((gsAbstractEditBaseControl)theDataToolBar.Component).Dispose();
							theDataToolBar.Component = null;
						}
						catch
						{ }
					}
				}

				ManuallyDestroyComponents();
			}
		}

		/// <summary>
		/// Button 0 saves and button 1 discards for Insert and Edit cards, button 2 toggles the
		/// shared virtual keyboard, and any other id returns false. Custom cards return true for 0
		/// and 1 without touching data.
		/// </summary>
		protected virtual bool TheCard_OnButtonClick(object sender, int ButtonId)
		{
			bool UpdateError = false;
			bool returnValue = false;
			switch (ButtonId)
			{
				// With CardKind None this falls through with returnValue still false.
				case 0:

					switch (CardKind)
					{
						case gsEnum.CardKind.Insert:
							try
							{
								// Every source is saved even after one fails; one failure marks
								// the whole save as failed. Example: two sources, first true,
								// second false, gives UpdateError true, no subscriber refresh,
								// components kept, result false.
								foreach (gsGenericDataSource gGDS in DataSources)
								{
									if (!gGDS.SaveChanges())
									{
										UpdateError = true;
									}
								}

								if (!UpdateError)
								{
									// Subscribers reload only after all saves succeed.
									foreach (gsGenericDataSource DataSubscriptor in DataSubscriptors)
									{
										DataSubscriptor.AfterFillDataTable();
									}
								}

								if (!UpdateError)
								{
									//Liberamos recursos de la capa de vistas
									CleanUpResources();
								}
								returnValue = !UpdateError;
							}
							catch
							{
								// An exception from any source, subscriber or cleanup step makes
								// the result false without further work.
								returnValue = false;
							}
							break;
						case gsEnum.CardKind.Edit:
							try
							{
								foreach (gsGenericDataSource gGDS in DataSources)
								{
									if (!gGDS.SaveChanges())
									{
										UpdateError = true;
									}
								}

								if (!UpdateError)
								{
									foreach (gsGenericDataSource DataSubscriptor in DataSubscriptors)
									{
										DataSubscriptor.AfterFillDataTable();
									}
								}

								if (!UpdateError)
								{
									//Liberamos recursos de la capa de vistas
									CleanUpResources();
								}
								returnValue = !UpdateError;
							}
							catch
							{
								returnValue = false;
							}
							break;

						case gsEnum.CardKind.Custom:

							return true;

					}
					break;
				// Discard mirrors save: every source discards, and only full success refreshes
				// subscribers and removes the view's components.
				case 1:
					switch (CardKind)
					{
						case gsEnum.CardKind.Edit:
							try
							{
								foreach (gsGenericDataSource gGDS in DataSources)
								{
									//Descartar cambios
									if (!gGDS.DiscardChanges())
									{
										UpdateError = true;
									}
								}

								if (!UpdateError)
								{
									foreach (gsGenericDataSource DataSubscriptor in DataSubscriptors)
									{
										DataSubscriptor.AfterFillDataTable();
									}
								}

								if (!UpdateError)
								{
									//Liberamos recursos de la capa de vistas
									CleanUpResources();
								}
								returnValue = !UpdateError;
							}
							catch
							{
								returnValue = false;
							}
							break;
						case gsEnum.CardKind.Insert:
							try
							{
								foreach (gsGenericDataSource gGDS in DataSources)
								{
									//Descartar cambios
									if (!gGDS.DiscardChanges())
									{
										UpdateError = true;
									}
								}

								if (!UpdateError)
								{
									foreach (gsGenericDataSource DataSubscriptor in DataSubscriptors)
									{
										DataSubscriptor.AfterFillDataTable();
									}
								}
								if (!UpdateError)
								{
									//Liberamos recursos de la capa de vistas
									CleanUpResources();
								}
								returnValue = !UpdateError;
							}
							catch
							{
								returnValue = false;
							}
							break;

						case gsEnum.CardKind.Custom:

							return true;

					}
					break;

				// The keyboard is shared through gsAbstractCommon, not the VirtualKB field; this
				// button always reports true.
				case 2:
					if(gsAbstractCommon.gsaVK.Visible)
					{
						gsAbstractCommon.gsaVK.Hide();
					}
					else
					{
						gsAbstractCommon.gsaVK.Show();
					}
					return true;

				default:
					returnValue = false;
					break;
			}
			return returnValue;
		}

		protected void Run_Card(string id, gsGenericData gGD)
		{
		}

		/// <summary>
		/// Sources refresh in list order; an exception from one stops the rest and gives false.
		/// </summary>
		public bool Refresh()
		{
			try
			{
				foreach (gsGenericDataSource theDataSource in DataSources)
				{
					theDataSource.Action_Refresh();
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Only OneRecord pages check for pending changes, and only row 0 of each table is
		/// inspected. Example: row 0 Modified makes every source SaveChanges; the result is true
		/// only if all saves succeed.
		/// </summary>
		public virtual bool CanClose()
		{
			if (gsGenericDataKind == gsEnum.gsGenericDataKindEnum.OneRecord)
			{
				bool DoNotClose = false;
				foreach (gsGenericDataSource theDataSource in DataSources)
				{
					if (theDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0 && theDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0].RowState != DataRowState.Unchanged)
					{
						DoNotClose = true;
					}
				}
				if (DoNotClose)
				{
					bool UpdateError = false;
					foreach (gsGenericDataSource gGDS in DataSources)
					{
						if (!gGDS.SaveChanges())
						{
							UpdateError = true;
						}
					}
					return !UpdateError;
				}
				return true;
			}
			return true;
		}

		/// <summary>
		/// After removing the view's components, lookup data sources held by field domains are
		/// destroyed before the owning source itself.
		/// </summary>
		public virtual void Close()
		{
			CleanUpResources();

			foreach (gsGenericDataSource theDataSource in DataSources)
			{
				foreach (gsField theField in theDataSource.FieldCollection)
				{
					if (theField.FieldDomainObject != null)
					{
						if (((gsDataDomain)theField.FieldDomainObject).Domain_Kind == DataDomainKind.LookupData)
						{
							((gsGenericDataSource)((gsDataDomain)theField.FieldDomainObject).Domain_Lookup.LookBBDD).Destroy();
						}
					}
				}

				theDataSource.Destroy();
			}
		}
		
		/// <summary>
		/// The Find check comes first because GetDataSourceFindById would otherwise create a source
		/// for an unknown id; unknown ids do nothing here.
		/// </summary>
		protected void ActivateDataConnection(string id)
		{
			if (DataSources.Find(
			delegate(gsGenericDataSource gsgds)
			{
				return gsgds.Id == id;
			})	!= null)
			{

				gsGenericDataSource theGenericDataSource = GetDataSourceFindById(id);
				gsDataDomain theDataDomain;
				foreach (gsField theField in theGenericDataSource.FieldCollection)
				{
					// Fields without a domain name are skipped; a known domain of info kind Domain
					// is instantiated once per field and kept in FieldDomainObject.
					if (theField.FieldDomain != null && theField.FieldDomain != "")
					{
						theDataDomain = gsCommonDomains.GetDataDomainFindById(theField.FieldDomain);
						if (theDataDomain != null)
						{
							if (theDataDomain.Domain_InfoKind == DataDomainInfoKind.Domain)
							{
								if (theField.FieldDomainObject == null)
								{
									theField.FieldDomainObject = gsDataDomainWrapper.InstanciaDomain(theField.FieldDomain);
								}
							}
						}
						else
						{
							// A missing domain only shows an information message with the class
							// and field name; the loop and the connection still go ahead.
							gsAbstractMessage gsAM = new gsAbstractMessage(this.WindowParent);
							gsAM.Kind = gsMessage.MensajeKind.Information;
							gsAM.Message = gsLanguaje.GetLanguajeString("El dominio") + " " + theField.FieldDomain + gsLanguaje.GetLanguajeString(" no existe. \n\nContacte con su distribuidor.");
							gsAM.StackTrace = "Clase: " + this.GetType().FullName + "\n\n"
											+ "Field: " + theField.FieldName;
							gsAM.Run(this.WindowParent);
						}
					}
				}
				// A source is connected once; OneRecord pages pass true, others false.
				if (!theGenericDataSource.IsConnectionActivated)
				{
					if (gsGenericDataKind == gsEnum.gsGenericDataKindEnum.OneRecord)
					{
						theGenericDataSource.ActivateDataConnection(true);
					}
					else
					{
						theGenericDataSource.ActivateDataConnection(false);
					}
				}
			}
		}

		/// <summary>
		/// Each FieldAdd overload forwards to the source with this id, creating the source if no
		/// entry exists yet.
		/// </summary>
		protected gsField FieldAdd(string id, string fieldName, string fieldDomain, bool fieldRequired, bool fieldOnlyRead)
		{
			gsGenericDataSource theDataSource = GetDataSourceFindById(id);
			return theDataSource.FieldAdd(fieldName, fieldDomain, fieldRequired, fieldOnlyRead);
		}
		
		protected gsField FieldAdd(string id, string fieldName, string fieldDomain, bool fieldRequired, bool fieldOnlyRead, bool fieldISCode)
		{
			gsGenericDataSource theDataSource = GetDataSourceFindById(id);
			return theDataSource.FieldAdd(fieldName, fieldDomain, fieldRequired, fieldOnlyRead, fieldISCode);
		}

		protected gsField FieldAdd(string id, string fieldName, string fieldDomain, bool fieldRequired, bool fieldOnlyRead, object fieldDefaultValue)
		{
			gsGenericDataSource theDataSource = GetDataSourceFindById(id);
			return theDataSource.FieldAdd(fieldName, fieldDomain, fieldRequired, fieldOnlyRead, fieldDefaultValue);
		}

		protected gsField FieldAdd(string id, string fieldName, string fieldDomain, bool fieldRequired, bool fieldOnlyRead, bool fieldUnbound, string originField)
		{
			gsGenericDataSource theDataSource = GetDataSourceFindById(id);
			return theDataSource.FieldAdd(fieldName, fieldDomain, fieldRequired, fieldOnlyRead, fieldUnbound, originField);
		}

		protected gsField FieldAdd(string id, string fieldName, string fieldDomain, bool fieldRequired, bool fieldOnlyRead, bool fieldUnbound, string originField, object fieldDefaultValue)
		{
			gsGenericDataSource theDataSource = GetDataSourceFindById(id);
			return theDataSource.FieldAdd(fieldName, fieldDomain, fieldRequired, fieldOnlyRead, fieldUnbound, originField, fieldDefaultValue);
		}

		/// <summary>
		/// This overload always clears IsSubscripted, while the next one sets it from the caller.
		/// </summary>
		protected void QueryAdd(string id, string query, string connectionid)
		{
			gsGenericDataSource theDataSource = GetDataSourceFindById(id);
			theDataSource.Query = query;
			theDataSource.ConnectionId = connectionid;
			theDataSource.IsSubscripted = false;
		}

		protected void QueryAdd(string id, string query, string connectionid, bool issubscripted)
		{
			gsGenericDataSource theDataSource = GetDataSourceFindById(id);
			theDataSource.Query = query;
			theDataSource.ConnectionId = connectionid;
			theDataSource.IsSubscripted = issubscripted;
		}

		/// <summary>
		/// The source is looked up, and thus created if absent, but the subscriptor returned is a
		/// new one not attached to it here.
		/// </summary>
		protected gsSubscriptor SubscriptorAdd(string datasourceid, string subscriptorid, object subscriptororigin)
		{
			gsGenericDataSource source = GetDataSourceFindById(datasourceid);
			return new gsSubscriptor();
		}

		/// <summary>
		/// Adds a source to the given subscriptor; the data source lookup may create an entry for
		/// datasourceid.
		/// </summary>
		protected gsSubscriptorSource SubscriptorAddSource(gsSubscriptor subscriptor, string datasourceid, string subscriptorid, object subscriptororigin)
		{
			gsGenericDataSource source = GetDataSourceFindById(datasourceid);
			return subscriptor.AddSource(subscriptorid, subscriptororigin);
		}

		protected gsSubscriptorFieldMap SubscriptorAddFieldMap(gsSubscriptorSource source, string fieldorigen, string fielddestino)
		{
			return source.AddFieldMap(fieldorigen, fielddestino);
		}

		/// <summary>
		/// Editors are stored on the view with this id, created if absent; they become components
		/// only when Run draws that view.
		/// </summary>
		protected void EditorAdd(string id, gsEnum.EditorKindEnum editorKind, string editorName, gsEditor editorParent, int editorXPos, int editorYPos, int editorWidth, string editorLabel, gsField editorField, string editorDomain)
		{
			gsGenericDataView theDataView = GetDataViewFindById(id);
			theDataView.EditorAdd(editorKind, editorName, editorParent, editorXPos, editorYPos, editorWidth, editorLabel, editorField, editorDomain);
		}

		protected void EditorAdd(string id, gsEnum.EditorKindEnum editorKind, string editorName, gsEditor editorParent, int editorXPos, int editorYPos, int editorWidth, int editorHeight, string editorLabel, gsField editorField, string editorDomain)
		{
			gsGenericDataView theDataView = GetDataViewFindById(id);
			theDataView.EditorAdd(editorKind, editorName, editorParent, editorXPos, editorYPos, editorWidth, editorHeight, editorLabel, editorField, editorDomain);
		}

		protected void EditorAdd(string id, gsEnum.EditorKindEnum editorKind, string editorName, gsEditor editorParent, int editorXPos, int editorYPos, int editorWidth, int editorHeight, string editorLabel, gsField editorField, string editorDomain, bool readOnly)
		{
			gsGenericDataView theDataView = GetDataViewFindById(id);
			theDataView.EditorAdd(editorKind, editorName, editorParent, editorXPos, editorYPos, editorWidth, editorHeight, editorLabel, editorField, editorDomain, readOnly);
		}
	
		protected void EditorAdd(string id, gsEnum.EditorKindEnum editorKind, string editorName, gsEditor editorParent, int editorXPos, int editorYPos, int editorWidth, int editorHeight, string editorLabel, object editorDataSource, string editorDomain)
		{
			gsGenericDataView theDataView = GetDataViewFindById(id);
			theDataView.EditorAdd(editorKind, editorName, editorParent, editorXPos, editorYPos, editorWidth, editorHeight, editorLabel, editorDataSource, editorDomain);
		}

		protected void EditorAdd(string id, gsEnum.EditorKindEnum editorKind, string editorName, gsEditor editorParent, int editorXPos, int editorYPos, int editorWidth, int editorHeight, string editorLabel, object editorDataSource, bool readOnly, string editorDomain)
		{
			gsGenericDataView theDataView = GetDataViewFindById(id);
			theDataView.EditorAdd(editorKind, editorName, editorParent, editorXPos, editorYPos, editorWidth, editorHeight, editorLabel, editorDataSource, readOnly, editorDomain);
		}

		/// <summary>
		/// Custom actions get ActionClicked wired to gsGenericData_ActionClicked, so subclasses
		/// handle them by overriding that method; standard actions run through
		/// gda_OnDataActionExecute.
		/// </summary>
		public void ActionAdd(string id, int order, string codigo, string caption, gsEnum.ToolBarAction action, string DataSourceId)
		{
			gsGenericDataAction theTBAction = GetDataActionFindById(id);
			theTBAction.ActionAdd(order, codigo, caption, action, DataSourceId);
			if (action == gsEnum.ToolBarAction.Custom)
			{
				theTBAction.ActionCollectionFindByName(codigo).ActionClicked += new gsAction.gsActionHandler(gsGenericData_ActionClicked);
			}
		}
		
		/// <summary>
		/// The bitmap is only stored for Custom actions; standard actions ignore it.
		/// </summary>
		public void ActionAdd(string id, int order, string codigo, string caption, gsEnum.ToolBarAction action, string DataSourceId, string BitmapResource)
		{
			gsGenericDataAction theTBAction = GetDataActionFindById(id);
			theTBAction.ActionAdd(order, codigo, caption, action, DataSourceId);
			if (action == gsEnum.ToolBarAction.Custom)
			{
				theTBAction.ActionCollectionFindByName(codigo).ActionClicked += new gsAction.gsActionHandler(gsGenericData_ActionClicked);
				theTBAction.ActionCollectionFindByName(codigo).BitmapResource = BitmapResource;
			}
		}

		public void ActionAdd(string id, int order, string codigo, string caption, gsEnum.ToolBarAction action, string DataSourceId, object BitmapResource)
		{
			gsGenericDataAction theTBAction = GetDataActionFindById(id);
			theTBAction.ActionAdd(order, codigo, caption, action, DataSourceId);
			if (action == gsEnum.ToolBarAction.Custom)
			{
				theTBAction.ActionCollectionFindByName(codigo).ActionClicked += new gsAction.gsActionHandler(gsGenericData_ActionClicked);
				theTBAction.ActionCollectionFindByName(codigo).BitmapResource = BitmapResource;
			}
		}

		/// <summary>
		/// Receives clicks of Custom actions with their source id and code; empty here.
		/// </summary>
		public virtual void gsGenericData_ActionClicked(object sender, string datasourceid, string codigo)
		{

		}

		/// <summary>
		/// Adds an existing action to the toolbar with this id; the toolbar shows it only when
		/// DisplayToolBars builds that toolbar.
		/// </summary>
		public void ToolBarActionAdd(string id, gsAction gsA)
		{
			gsGenericDataToolBar theTB = GetDataToolBarFindById(id);
			theTB.ActionAdd(gsA);
		}

		/// <summary>
		/// Returns the first source with this id; if none exists a new one owned by WindowParent is
		/// appended, so a mistyped id silently yields an empty source.
		/// </summary>
		public gsGenericDataSource GetDataSourceFindById(string id)
		{
			gsGenericDataSource theDS = null;
			for (int i=0; i < DataSources.Count; i++)
			{
				if (DataSources[i].Id == id)
				{
					theDS = DataSources[i];
					break;
				}
			}
			if (theDS == null)
			{
				theDS = new gsGenericDataSource(this.WindowParent);
				theDS.Id = id;
				DataSources.Add(theDS);
			}
			return theDS;
		}

		/// <summary>
		/// Find-or-create as for sources, keyed on view Id.
		/// </summary>
		public gsGenericDataView GetDataViewFindById(string id)
		{
			gsGenericDataView theDA = DataViews.Find(
			delegate(gsGenericDataView Dv)
			{
				return Dv.Id == id;
			});
			if (theDA == null)
			{
				theDA = new gsGenericDataView(this.WindowParent);
				theDA.Id = id;
				DataViews.Add(theDA);
			}
			return theDA;
		}

		/// <summary>
		/// New action groups are wired to gda_OnDataActionExecute once, at creation, so executing
		/// any action of the group reaches the dispatcher exactly through this handler.
		/// </summary>
		public gsGenericDataAction GetDataActionFindById(string id)
		{
			gsGenericDataAction theDA = DataActions.Find(
			delegate(gsGenericDataAction tba)
			{
				return tba.Id == id;
			});
			if (theDA == null)
			{
				theDA = new gsGenericDataAction(this.WindowParent);
				theDA.Id = id;
				theDA.OnDataActionExecute += new gsGenericDataAction.DataActionExecuteHandle(gda_OnDataActionExecute);
				DataActions.Add(theDA);
			}
			return theDA;
		}

		/// <summary>
		/// Find-or-create for toolbars, keyed on toolbar Id, which may differ from the ViewId
		/// deciding where it is shown.
		/// </summary>
		public gsGenericDataToolBar GetDataToolBarFindById(string id)
		{
			gsGenericDataToolBar theTB = DataToolBars.Find(
			delegate(gsGenericDataToolBar tb)
			{
				return tb.Id == id;
			});
			if (theTB == null)
			{
				theTB = new gsGenericDataToolBar(this.WindowParent);
				theTB.Id = id;
				DataToolBars.Add(theTB);
			}
			return theTB;
		}

		/// <summary>
		/// Recursive walk of the active view's editor tree: each call handles the editors whose
		/// EditorParent is gsEContainer, then descends into each of them. Example: Tab T, page P
		/// under T, edit E under P gives T built, P added as a page of T, then E placed on P's
		/// canvas.
		/// </summary>
		protected virtual void DisplayEditors(gsEditor gsEContainer)
		{
			foreach (gsEditor gsE in ActualView.EditorCollection)
			{
				if (gsE.EditorParent == gsEContainer)
				{
					bool NotABoundEditor = false;

					// Children of a Grid become columns of that grid instead of separate
					// components.
					if (gsEContainer != null)
					{
						if (gsEContainer.EditorKind == gsEnum.EditorKindEnum.Grid)
						{
							NotABoundEditor = true;
						}
					}

					if (!NotABoundEditor)
					{
						switch (gsE.EditorKind)
						{
							case gsEnum.EditorKindEnum.TabPage:
								Construct_TabComponentPage(gsE, gsEContainer);
								break;
							case gsEnum.EditorKindEnum.TabComponent:
								Construct_TabComponent(gsE);
								break;
							case gsEnum.EditorKindEnum.Edit:
								Construct_Edit(gsE);
								break;
							case gsEnum.EditorKindEnum.Switch:
								Construct_Switch(gsE);
								break;
							case gsEnum.EditorKindEnum.Grid:
								Construct_Grid(gsE);
								break;

							case gsEnum.EditorKindEnum.ButtonsGrid:
								Construct_ButtonsGrid(gsE);
								break;

							case gsEnum.EditorKindEnum.Memo:
								Construct_Memo(gsE);
								break;

							case gsEnum.EditorKindEnum.Button:
								Construct_Button(gsE);
								break;
							case gsEnum.EditorKindEnum.Label:
								Construct_Label(gsE);
								break;
							case gsEnum.EditorKindEnum.Lookup:
								Construct_Lookup(gsE);
								break;
							case gsEnum.EditorKindEnum.ComboBox:
								Construct_ComboBox(gsE);
								break;
							case gsEnum.EditorKindEnum.ComboDate:
								Construct_ComboDate(gsE);
								break;
							case gsEnum.EditorKindEnum.Image:
								Construct_Image(gsE);
								break;
							case gsEnum.EditorKindEnum.Panel:
								Construct_Panel(gsE);
								break;
							case gsEnum.EditorKindEnum.DateRange:
								Construct_DateRange(gsE);
								break;
						}

					}
					else
					{
						((gsAbstractEditGrid)gsEContainer.ComponentReference).AddColumn(gsE);
					}
					
					// Children are built before the grid below is given its data, so all columns
					// exist when DoNow runs.
					DisplayEditors(gsE);

					if (!NotABoundEditor)
					{
						if (gsE.EditorKind == gsEnum.EditorKindEnum.Grid)
						{
							if (gsE.ComponentReference != null)
							{
								((gsAbstractEditGrid)gsE.ComponentReference).DataSource = ((gsGenericDataSource)gsE.DataSource).DatabaseTable.DataSource;
								((gsAbstractEditGrid)gsE.ComponentReference).DoNow();
							}
						}
					}
				}
			}
			// Only the root call runs the manual hook, after the whole tree is built.
			if (gsEContainer == null)
			{
				ManuallyCreateComponents();
			}
		}

		protected virtual void ManuallyCreateComponents()
		{

		}

		protected virtual void ManuallyDestroyComponents()
		{

		}

		/// <summary>
		/// Editors inside a tab page go onto that page's canvas, found through the page's own
		/// parent tab component and the page name; all others go onto Parent.
		/// </summary>
		private object GetGenericParent(gsEditor gsE)
		{
			object GenericParentEditor;
			gsEditor editorParent = gsE.EditorParent;
			if (editorParent != null)
			{
				switch (editorParent.EditorKind)
				{
					case gsEnum.EditorKindEnum.TabPage:
						gsAbstractTabComponent theTabComponent = (gsAbstractTabComponent)gsE.EditorParent.EditorParent.ComponentReference;
						GenericParentEditor = theTabComponent.GetPageCanvas(gsE.EditorParent.EditorName);
						break;
					default:
						GenericParentEditor = Parent;
						break;
				}
			}
			else
			{
				GenericParentEditor = Parent;
			}
			 return GenericParentEditor;
		}

		/// <summary>
		/// The page is appended at the tab component's next order, so pages appear in the order
		/// they are met in the editor collection.
		/// </summary>
		private void Construct_TabComponentPage(gsEditor gsE, gsEditor gsEContainer)
		{
			((gsAbstractTabComponent)gsEContainer.ComponentReference).AddNewPage(((gsAbstractTabComponent)gsEContainer.ComponentReference).GetNextPageOrder(), gsE.EditorName, gsE.EditorLabel, true);
		}

		/// <summary>
		/// Tab components are always placed on Parent, so they cannot be nested inside a tab page.
		/// </summary>
		private void Construct_TabComponent(gsEditor gsE)
		{
			gsAbstractTabComponent theTabComponent = new gsAbstractTabComponent(this.Parent);
			theTabComponent.Top = gsE.EditorYPos;
			theTabComponent.Left = gsE.EditorXPos;
			theTabComponent.Width = gsE.EditorWidth;
			theTabComponent.Height = gsE.EditorHeight;
			theTabComponent.Caption = gsE.EditorLabel;
			theTabComponent.Editor = gsE;
			theTabComponent.ParentWindow = this.WindowParent;
			theTabComponent.CreateComponent();
			gsE.ComponentReference = theTabComponent;
		}

		/// <summary>
		/// With a field the control binds to the field source's table and binding; without one it
		/// is unbound and keeps default flags.
		/// </summary>
		private void Construct_Edit(gsEditor gsE)
		{
			gsAbstractEditText theEditText = new gsAbstractEditText(GetGenericParent(gsE));
			theEditText.Top = gsE.EditorYPos;
			theEditText.Left = gsE.EditorXPos;
			theEditText.Width = gsE.EditorWidth;
			theEditText.Height = gsE.EditorHeight;
			theEditText.Caption = gsE.EditorLabel;
			if (gsE.EditorField != null)
			{
				theEditText.Required = gsE.EditorField.FieldRequired;
				theEditText.OnlyRead = gsE.EditorField.FieldOnlyRead;
				// In Edit cards a code field becomes read-only, so the key of an existing row
				// cannot be changed; Insert cards leave it editable.
				if (this.CardKind == gsEnum.CardKind.Edit)
				{
					if (gsE.EditorField.FieldIsCode)
					{
						theEditText.OnlyRead = true;
					}
				}
				theEditText.DataSource = ((gsGenericDataSource)gsE.EditorField.DataSource).DatabaseTable.DataSource;
				theEditText.AbstractBinding = ((gsGenericDataSource)gsE.EditorField.DataSource).DatabaseTable.BindingSource;
			}
			theEditText.Editor = gsE;
			theEditText.ParentWindow = WindowParent;
			theEditText.CreateComponent();
			gsE.ComponentReference = theEditText;
		}

		/// <summary>
		/// Same binding and code-field rule as Construct_Edit, for a date picker.
		/// </summary>
		private void Construct_ComboDate(gsEditor gsE)
		{
			gsAbstractEditComboDate theEditComboDate = new gsAbstractEditComboDate(GetGenericParent(gsE));
			theEditComboDate.Top = gsE.EditorYPos;
			theEditComboDate.Left = gsE.EditorXPos;
			theEditComboDate.Width = gsE.EditorWidth;
			theEditComboDate.Height = gsE.EditorHeight;
			theEditComboDate.Caption = gsE.EditorLabel;
			if (gsE.EditorField != null)
			{
				theEditComboDate.Required = gsE.EditorField.FieldRequired;
				theEditComboDate.OnlyRead = gsE.EditorField.FieldOnlyRead;
				if (this.CardKind == gsEnum.CardKind.Edit)
				{
					if (gsE.EditorField.FieldIsCode)
					{
						theEditComboDate.OnlyRead = true;
					}
				}
				theEditComboDate.DataSource = ((gsGenericDataSource)gsE.EditorField.DataSource).DatabaseTable.DataSource;
				theEditComboDate.AbstractBinding = ((gsGenericDataSource)gsE.EditorField.DataSource).DatabaseTable.BindingSource;
			}
			theEditComboDate.Editor = gsE;
			theEditComboDate.ParentWindow = WindowParent;
			theEditComboDate.CreateComponent();
			gsE.ComponentReference = theEditComboDate;
		}

		/// <summary>
		/// Same binding and code-field rule as Construct_Edit, for a date range control.
		/// </summary>
		private void Construct_DateRange(gsEditor gsE)
		{
			gsAbstractEditDateRange theEditDateRange = new gsAbstractEditDateRange(GetGenericParent(gsE));
			theEditDateRange.Top = gsE.EditorYPos;
			theEditDateRange.Left = gsE.EditorXPos;
			theEditDateRange.Width = gsE.EditorWidth;
			theEditDateRange.Height = gsE.EditorHeight;
			theEditDateRange.Caption = gsE.EditorLabel;
			if (gsE.EditorField != null)
			{
				theEditDateRange.Required = gsE.EditorField.FieldRequired;
				theEditDateRange.OnlyRead = gsE.EditorField.FieldOnlyRead;
				if (this.CardKind == gsEnum.CardKind.Edit)
				{
					if (gsE.EditorField.FieldIsCode)
					{
						theEditDateRange.OnlyRead = true;
					}
				}
				theEditDateRange.DataSource = ((gsGenericDataSource)gsE.EditorField.DataSource).DatabaseTable.DataSource;
				theEditDateRange.AbstractBinding = ((gsGenericDataSource)gsE.EditorField.DataSource).DatabaseTable.BindingSource;
			}
			theEditDateRange.Editor = gsE;
			theEditDateRange.ParentWindow = WindowParent;
			theEditDateRange.CreateComponent();
			gsE.ComponentReference = theEditDateRange;
		}

		/// <summary>
		/// Requires EditorField, which is read without a null check; unlike Construct_Edit, code
		/// fields stay editable in Edit cards.
		/// </summary>
		private void Construct_Lookup(gsEditor gsE)
		{
			gsAbstractEditComboBox theEditComboBox = new gsAbstractEditComboBox(GetGenericParent(gsE));
			theEditComboBox.Top = gsE.EditorYPos;
			theEditComboBox.Left = gsE.EditorXPos;
			theEditComboBox.Width = gsE.EditorWidth;
			theEditComboBox.Height = gsE.EditorHeight;
			theEditComboBox.Caption = gsE.EditorLabel;

			theEditComboBox.Required = gsE.EditorField.FieldRequired;
			theEditComboBox.OnlyRead = gsE.EditorField.FieldOnlyRead;
			theEditComboBox.DataSource = ((gsGenericDataSource)gsE.EditorField.DataSource).DatabaseTable.DataSource;
			theEditComboBox.AbstractBinding = ((gsGenericDataSource)gsE.EditorField.DataSource).DatabaseTable.BindingSource;
			theEditComboBox.Editor = gsE;
			theEditComboBox.ParentWindow = WindowParent;
			
			// A new domain instance is made for each editor and kept in EditorDomainObject so
			// DestructEditor can destroy it; its lookup list, key and display path feed the combo.
			gsDataDomain theDataDomain = gsDataDomainWrapper.InstanciaDomain(gsE.EditorDomain);
			gsE.EditorDomainObject = theDataDomain;
			theEditComboBox.DataSourceList = theDataDomain.Domain_Lookup.LookupSourceList;
			theEditComboBox.DataSourceListKey = theDataDomain.Domain_Lookup.LookupSourceKey;
			theEditComboBox.DataSourceListPath = theDataDomain.Domain_Lookup.LookupSourceDisplay;
			theEditComboBox.CreateComponent();
			gsE.ComponentReference = theEditComboBox;
		}

		private void Construct_Memo(gsEditor gsE)
		{
		}

		/// <summary>
		/// An unbound switch is read-only with no editor; the switch values and texts always come
		/// from the EditorDomain lookup's True and False entries.
		/// </summary>
		private void Construct_Switch(gsEditor gsE)
		{
			gsAbstractEditSwitch theEditSwitch = new gsAbstractEditSwitch(GetGenericParent(gsE));
			theEditSwitch.Top = gsE.EditorYPos;
			theEditSwitch.Left = gsE.EditorXPos;
			theEditSwitch.Width = gsE.EditorWidth;
			theEditSwitch.Height = gsE.EditorHeight;
			theEditSwitch.Caption = gsE.EditorLabel;
			if (gsE.EditorField != null)
			{
				theEditSwitch.Required = gsE.EditorField.FieldRequired;
				theEditSwitch.OnlyRead = gsE.EditorField.FieldOnlyRead;
				theEditSwitch.DataSource = ((gsGenericDataSource)gsE.EditorField.DataSource).DatabaseTable.DataSource;
				theEditSwitch.AbstractBinding = ((gsGenericDataSource)gsE.EditorField.DataSource).DatabaseTable.BindingSource;
				theEditSwitch.Editor = gsE;
			}
			else
			{
				theEditSwitch.Required = false;
				theEditSwitch.OnlyRead = true;
				theEditSwitch.DataSource = null;
				theEditSwitch.Editor = null;
			}
			theEditSwitch.ValueYes = gsCommonDomains.GetDataDomainFindById(gsE.EditorDomain).Domain_Lookup.GetStatusKey(gsDataDomainLookUpValueStatEnum.True);
			theEditSwitch.ValueNo = gsCommonDomains.GetDataDomainFindById(gsE.EditorDomain).Domain_Lookup.GetStatusKey(gsDataDomainLookUpValueStatEnum.False);
			theEditSwitch.TextYes = gsCommonDomains.GetDataDomainFindById(gsE.EditorDomain).Domain_Lookup.GetStatusValue(gsDataDomainLookUpValueStatEnum.True);
			theEditSwitch.TextNo = gsCommonDomains.GetDataDomainFindById(gsE.EditorDomain).Domain_Lookup.GetStatusValue(gsDataDomainLookUpValueStatEnum.False);
			theEditSwitch.ParentWindow = WindowParent;
			theEditSwitch.CreateComponent();
			gsE.ComponentReference = theEditSwitch;
		}

		/// <summary>
		/// Like Construct_Lookup but tolerates a missing field, leaving the combo unbound.
		/// </summary>
		private void Construct_ComboBox(gsEditor gsE)
		{
			gsAbstractEditComboBox theEditComboBox = new gsAbstractEditComboBox(GetGenericParent(gsE));
			theEditComboBox.Top = gsE.EditorYPos;
			theEditComboBox.Left = gsE.EditorXPos;
			theEditComboBox.Width = gsE.EditorWidth;
			theEditComboBox.Height = gsE.EditorHeight;
			theEditComboBox.Caption = gsE.EditorLabel;

			if (gsE.EditorField != null)
			{
				theEditComboBox.Required = gsE.EditorField.FieldRequired;
				theEditComboBox.OnlyRead = gsE.EditorField.FieldOnlyRead;
				theEditComboBox.DataSource = ((gsGenericDataSource)gsE.EditorField.DataSource).DatabaseTable.DataSource;
				theEditComboBox.AbstractBinding = ((gsGenericDataSource)gsE.EditorField.DataSource).DatabaseTable.BindingSource;
			}

			theEditComboBox.Editor = gsE;
			theEditComboBox.ParentWindow = WindowParent;

			gsDataDomain theDataDomain = gsDataDomainWrapper.InstanciaDomain(gsE.EditorDomain);
			gsE.EditorDomainObject = theDataDomain;
			theEditComboBox.DataSourceList = theDataDomain.Domain_Lookup.LookupSourceList;
			theEditComboBox.DataSourceListKey = theDataDomain.Domain_Lookup.LookupSourceKey;
			theEditComboBox.DataSourceListPath = theDataDomain.Domain_Lookup.LookupSourceDisplay;

			// LookupData domains reload their list data before the combo is created, so it shows
			// current rows.
			if (theDataDomain.Domain_Kind == DataDomainKind.LookupData)
			{
				((gsAbstractBinding)theDataDomain.Domain_Lookup.LookABSTRACTBINDING).ReloadData();
			}

			theEditComboBox.CreateComponent();
			gsE.ComponentReference = theEditComboBox;
		}

		/// <summary>
		/// The grid's DataSource is not set here; DisplayEditors sets it after the columns are
		/// added.
		/// </summary>
		private void Construct_Grid(gsEditor gsE)
		{
			gsAbstractEditGrid theEditGrid = new gsAbstractEditGrid(GetGenericParent(gsE));
			theEditGrid.Top = gsE.EditorYPos;
			theEditGrid.Left = gsE.EditorXPos;
			theEditGrid.Width = gsE.EditorWidth;
			theEditGrid.Height = gsE.EditorHeight;
			theEditGrid.Caption = gsE.EditorLabel;
			// The refresh subscription must stay paired with the removal in DestructEditor;
			// removing with a new delegate works because delegates for the same target and method
			// compare equal.
			theEditGrid.AbstractBinding = ((gsGenericDataSource)gsE.DataSource).DatabaseTable.BindingSource;
			((gsGenericDataSource)gsE.DataSource).DatabaseTable.BindingSource.RefreshComponent += new EventHandler(theEditGrid.AbstractRefreshComponent);
			theEditGrid.AllowGroup = false;
			theEditGrid.AllowEdit = !gsE.EditorReadOnly;
			theEditGrid.Editor = gsE;
			theEditGrid.ParentWindow = WindowParent;
			theEditGrid.CreateComponent();
			gsE.ComponentReference = theEditGrid;
		}

		/// <summary>
		/// Gets data at once and subscribes to row changes and refreshes; DestructEditor removes
		/// both subscriptions before disposal.
		/// </summary>
		private void Construct_ButtonsGrid(gsEditor gsE)
		{
			gsAbstractEditGridView theDXGridView = new gsAbstractEditGridView(GetGenericParent(gsE));
			theDXGridView.Top =  gsE.EditorYPos;
			theDXGridView.Left =  gsE.EditorXPos;
			theDXGridView.Width =  gsE.EditorWidth;
			theDXGridView.Height =  gsE.EditorHeight;
			theDXGridView.Caption =  gsE.EditorLabel;
			theDXGridView.DataSource = ((gsGenericDataSource)gsE.DataSource).DatabaseTable.DataSource;
			theDXGridView.AbstractBinding = ((gsGenericDataSource)gsE.DataSource).DatabaseTable.BindingSource;
			((gsGenericDataSource)gsE.DataSource).DatabaseTable.BindingSource.OnRowChanged += new gsAbstractBinding.RowChangedHandler(theDXGridView.RowChanged);
			((gsGenericDataSource)gsE.DataSource).DatabaseTable.BindingSource.RefreshComponent += new EventHandler(theDXGridView.AbstractRefreshComponent);
			theDXGridView.Editor = gsE;
			theDXGridView.ParentWindow = WindowParent;
			theDXGridView.CreateComponent();
			gsE.ComponentReference = theDXGridView;
		}

		/// <summary>
		/// The label text goes into ButtonText and Caption is left empty.
		/// </summary>
		private void Construct_Button(gsEditor gsE)
		{
			gsAbstractEditButton theEditButton = new gsAbstractEditButton(GetGenericParent(gsE));

			theEditButton.Top = gsE.EditorYPos;
			theEditButton.Left = gsE.EditorXPos;
			theEditButton.Width = gsE.EditorWidth;
			theEditButton.Height = gsE.EditorHeight;
			theEditButton.Caption = "";
			theEditButton.ButtonText = gsE.EditorLabel;
			theEditButton.Editor = gsE;
			theEditButton.ParentWindow = WindowParent;
			theEditButton.OnAbstractButtonClick += new gsAbstractEditButton.AbstractEditButtonClickHandler(gsAE_OnAbstractButtonClick);
			theEditButton.CreateComponent();
			gsE.ComponentReference = theEditButton;
		}

		/// <summary>
		/// Runs the editor's ActionOnClick, if any, through the action group with that action's Id,
		/// so it reaches gda_OnDataActionExecute like a toolbar button.
		/// </summary>
		private void gsAE_OnAbstractButtonClick(object sender)
		{
			if (((gsAbstractEditButton)sender).Editor.ActionOnClick != null)
			{
				gsGenericDataAction tba = GetDataActionFindById(((gsAbstractEditButton)sender).Editor.ActionOnClick.Id);
				tba.ActionExecute(((gsAbstractEditButton)sender).Editor.ActionOnClick.Codigo);
			}
		}

		/// <summary>
		/// Unlike Switch and Image, an unbound label keeps its editor reference.
		/// </summary>
		private void Construct_Label(gsEditor gsE)
		{
			gsAbstractEditLabel theEditLabel = new gsAbstractEditLabel(GetGenericParent(gsE));
			theEditLabel.Top = gsE.EditorYPos;
			theEditLabel.Left = gsE.EditorXPos;
			theEditLabel.Width = gsE.EditorWidth;
			theEditLabel.Height = gsE.EditorHeight;
			theEditLabel.Caption = gsE.EditorLabel;
			if (gsE.EditorField != null)
			{
				theEditLabel.Required = gsE.EditorField.FieldRequired;
				theEditLabel.OnlyRead = gsE.EditorField.FieldOnlyRead;
				theEditLabel.DataSource = ((gsGenericDataSource)gsE.EditorField.DataSource).DatabaseTable.DataSource;
				theEditLabel.AbstractBinding = ((gsGenericDataSource)gsE.EditorField.DataSource).DatabaseTable.BindingSource;
				theEditLabel.Editor = gsE;
			}
			else
			{
				theEditLabel.Required = false;
				theEditLabel.OnlyRead = true;
				theEditLabel.DataSource = null;
				theEditLabel.Editor = gsE;
			}
			theEditLabel.ParentWindow = WindowParent;
			theEditLabel.CreateComponent();
			gsE.ComponentReference = theEditLabel;
		}

		/// <summary>
		/// Panels never bind data and are always read-only.
		/// </summary>
		private void Construct_Panel(gsEditor gsE)
		{
			gsAbstractEditPanel theCanvas = new gsAbstractEditPanel(GetGenericParent(gsE));
			theCanvas.Top = gsE.EditorYPos;
			theCanvas.Left = gsE.EditorXPos;
			theCanvas.Width = gsE.EditorWidth;
			theCanvas.Height = gsE.EditorHeight;
			theCanvas.Caption = gsE.EditorLabel;
			theCanvas.Required = false;
			theCanvas.OnlyRead = true;
			theCanvas.DataSource = null;
			theCanvas.Editor = gsE;
			theCanvas.ParentWindow = WindowParent;
			theCanvas.CreateComponent();
			gsE.ComponentReference = theCanvas;
		}

		private void Construct_Image(gsEditor gsE)
		{
			gsAbstractEditImage theEditImage = new gsAbstractEditImage(GetGenericParent(gsE));
			theEditImage.Top = gsE.EditorYPos;
			theEditImage.Left = gsE.EditorXPos;
			theEditImage.Width = gsE.EditorWidth;
			theEditImage.Height = gsE.EditorHeight;
			theEditImage.Caption = gsE.EditorLabel;
			if (gsE.EditorField != null)
			{
				theEditImage.Required = gsE.EditorField.FieldRequired;
				theEditImage.OnlyRead = gsE.EditorField.FieldOnlyRead;
				theEditImage.DataSource = ((gsGenericDataSource)gsE.EditorField.DataSource).DatabaseTable.DataSource;
				theEditImage.AbstractBinding = ((gsGenericDataSource)gsE.EditorField.DataSource).DatabaseTable.BindingSource;
				theEditImage.Editor = gsE;
			}
			else
			{
				theEditImage.Required = false;
				theEditImage.OnlyRead = true;
				theEditImage.DataSource = null;
				theEditImage.Editor = null;
			}
			theEditImage.ParentWindow = WindowParent;
			theEditImage.CreateComponent();
			gsE.ComponentReference = theEditImage;
		}

		/// <summary>
		/// Any editor's domain object is destroyed first; then the component is disposed through
		/// its concrete type and its reference cleared, so calling this twice is harmless.
		/// </summary>
		private void DestructEditor(gsEditor gsE)
		{
			if (gsE.EditorDomainObject != null)
			{
				((gsDataDomain)gsE.EditorDomainObject).Destroy();
				gsE.EditorDomainObject = null;
			}

			switch (gsE.EditorKind)
			{	
				case gsEnum.EditorKindEnum.TabComponent:
					if (gsE.ComponentReference != null)
					{
						((gsAbstractTabComponent)gsE.ComponentReference).Dispose();
						gsE.ComponentReference = null;
					}
					break;
				
				case gsEnum.EditorKindEnum.Edit:
					if (gsE.ComponentReference != null)
					{
						((gsAbstractEditText)gsE.ComponentReference).Dispose();
						gsE.ComponentReference = null;
					}
					break;

				case gsEnum.EditorKindEnum.Switch:
					if (gsE.ComponentReference != null)
					{
						((gsAbstractEditSwitch)gsE.ComponentReference).Dispose();
						gsE.ComponentReference = null;
					}
					break;

				// Grid subscriptions are removed before disposal so the binding stops calling into
				// a disposed control.
				case gsEnum.EditorKindEnum.Grid:
					if (gsE.ComponentReference != null)
					{
						((gsGenericDataSource)gsE.DataSource).DatabaseTable.BindingSource.RefreshComponent -= new EventHandler(((gsAbstractEditGrid)gsE.ComponentReference).AbstractRefreshComponent);
						((gsAbstractEditGrid)gsE.ComponentReference).Dispose();
						gsE.ComponentReference = null;
					}
					break;

				case gsEnum.EditorKindEnum.ButtonsGrid:
					if (gsE.ComponentReference != null)
					{
						((gsGenericDataSource)gsE.DataSource).DatabaseTable.BindingSource.OnRowChanged -= new gsAbstractBinding.RowChangedHandler(((gsAbstractEditGridView)gsE.ComponentReference).RowChanged);
						((gsGenericDataSource)gsE.DataSource).DatabaseTable.BindingSource.RefreshComponent -= new EventHandler(((gsAbstractEditGridView)gsE.ComponentReference).AbstractRefreshComponent);
						((gsAbstractEditGridView)gsE.ComponentReference).Dispose();
						gsE.ComponentReference = null;
					}
					break;

				case gsEnum.EditorKindEnum.Button:
					if (gsE.ComponentReference != null)
					{
						((gsAbstractEditButton)gsE.ComponentReference).Dispose();
						gsE.ComponentReference = null;
					}
					break;
				
				case gsEnum.EditorKindEnum.Label:
					if (gsE.ComponentReference != null)
					{
						((gsAbstractEditLabel)gsE.ComponentReference).Dispose();
						gsE.ComponentReference = null;
					}
					break;
				
				case gsEnum.EditorKindEnum.Image:
					if (gsE.ComponentReference != null)
					{
						((gsAbstractEditImage)gsE.ComponentReference).Dispose();
						gsE.ComponentReference = null;
					}
					break;

				case gsEnum.EditorKindEnum.ComboBox:
					if (gsE.ComponentReference != null)
					{
						if (gsE.EditorDomainObject != null)
						{
							((gsDataDomain)gsE.EditorDomainObject).Destroy();
							gsE.EditorDomainObject = null;
						}

						((gsAbstractEditComboBox)gsE.ComponentReference).Dispose();
						gsE.ComponentReference = null;
					}
					break;

				case gsEnum.EditorKindEnum.ComboDate:
					if (gsE.ComponentReference != null)
					{
						
						((gsAbstractEditComboDate)gsE.ComponentReference).Dispose();
						gsE.ComponentReference = null;
					}
					break;

				case gsEnum.EditorKindEnum.Lookup:
					if (gsE.ComponentReference != null)
					{
						if (gsE.EditorDomainObject != null)
						{
							((gsDataDomain)gsE.EditorDomainObject).Destroy();
							gsE.EditorDomainObject = null;
						}
						
						((gsAbstractEditComboBox)gsE.ComponentReference).Dispose();
						gsE.ComponentReference = null;
					}
					break;
				case gsEnum.EditorKindEnum.Panel:
					if (gsE.ComponentReference != null)
					{
						((gsAbstractEditPanel)gsE.ComponentReference).Dispose();
						gsE.ComponentReference = null;
					}
					break;
				
				case gsEnum.EditorKindEnum.DateRange:
					if (gsE.ComponentReference != null)
					{
						((gsAbstractEditDateRange)gsE.ComponentReference).Dispose();
						gsE.ComponentReference = null;
					}
					break;
				// Memo and TabPage editors hold no component here; pages go with their tab
				// component.
				case gsEnum.EditorKindEnum.Memo:
					break;
				case gsEnum.EditorKindEnum.TabPage:
					break;
			}
		}

		/// <summary>
		/// Builds a toolbar for each entry whose ViewId equals the given id, bound to its source's
		/// binding, with one button per action in collection order.
		/// </summary>
		private void DisplayToolBars(string Id)
		{
			foreach (gsGenericDataToolBar theDataToolBar in DataToolBars)
			{
				if (theDataToolBar.ViewId == Id)
				{
					gsAbstractToolBar theTB = new gsAbstractToolBar(theDataToolBar.Cols, theDataToolBar.Rows);
					theTB.Top = theDataToolBar.Top;
					theTB.Left = theDataToolBar.Left;
					theTB.Width = theDataToolBar.Width;
					theTB.Height = theDataToolBar.Height;
					theTB.Parent = this.Parent;
					theTB.DataSource = theDataToolBar.DataSource.DatabaseTable.BindingSource;
					theTB.OnAbstractToolBarButtonClick += new gsAbstractToolBar.AbstractToolBarButtonClickHandler(gsAT_OnAbstractToolBarButtonClick);
					theTB.CreateComponent();

					// Non-Custom actions become standard buttons keyed by code; Custom ones are
					// passed whole so their own settings apply.
					foreach (gsAction gA in theDataToolBar.ActionCollection)
					{
						if (gA.Action != gsEnum.ToolBarAction.Custom)
						{
							theTB.AddStandardAction(gA.Codigo, gA.Action);
						}
						else
						{
							theTB.AddCustomAction(gA);
						}
					}
					// The component is stored so teardown can dispose it and the click handler can
					// find which toolbar was pressed.
					theDataToolBar.Component = theTB;
					theTB.Show();
				}
			}
		}

		/// <summary>
		/// Matches the sender against each toolbar's stored component, then finds the pressed
		/// action by code and runs it through its action group.
		/// </summary>
		private void gsAT_OnAbstractToolBarButtonClick(object sender, string ItemCodigo)
		{
			foreach (gsGenericDataToolBar theDataToolBar in DataToolBars)
			{
				if (theDataToolBar.Component == sender)
				{
					List<gsAction> ActionCollection = theDataToolBar.ActionCollection;
					gsAction gsA = ActionCollection.Find(
					delegate(gsAction o)
					{
						return o.Codigo == ItemCodigo;
					});

					// A code not in that toolbar's collection only shows a message.
					if (gsA != null)
					{
						gsGenericDataAction gda = GetDataActionFindById(gsA.Id);
						gda.ActionExecute(ItemCodigo);
					}
					else
					{
						gsAbstractMessage gAM = new gsAbstractMessage(WindowParent);
						gAM.Kind = gsMessage.MensajeKind.Information;
						gAM.Message = gsLanguaje.GetLanguajeString("Fallo en localización del botón pulstado de la TOOLBAR.");
						gAM.StackTrace = "";
						gAM.Run(WindowParent);
					}
				}
			}
		}

		/// <summary>
		/// Standard actions call the matching operation on the source named by the action's
		/// DataSourceId; a missing id creates an empty source first.
		/// </summary>
		public virtual void gda_OnDataActionExecute(gsAction gsA)
		{
			switch (gsA.Action)
			{
				case gsEnum.ToolBarAction.First:
					GetDataSourceFindById(gsA.DataSourceId).Action_First();
					break;

				case gsEnum.ToolBarAction.Prior:
					GetDataSourceFindById(gsA.DataSourceId).Action_Prior();
					break;

				case gsEnum.ToolBarAction.Next:
					GetDataSourceFindById(gsA.DataSourceId).Action_Next();
					break;

				case gsEnum.ToolBarAction.Last:
					GetDataSourceFindById(gsA.DataSourceId).Action_Last();
					break;

				case gsEnum.ToolBarAction.Insert:
					GetDataSourceFindById(gsA.DataSourceId).Action_Insert();
					break;

				case gsEnum.ToolBarAction.Delete:
					GetDataSourceFindById(gsA.DataSourceId).Action_Delete();
					break;
				case gsEnum.ToolBarAction.Edit:
					GetDataSourceFindById(gsA.DataSourceId).Action_Edit();
					break;
				case gsEnum.ToolBarAction.Ok:
					foreach (gsGenericDataView gGV in DataViews)
					{
						foreach (gsEditor gE in gGV.EditorCollection)
						{
							if (gE.EditorKind == gsEnum.EditorKindEnum.Grid)
							{
								gsGenericDataSource theGridDataSource = GetDataSourceFindById(gsA.DataSourceId);
							}
						}
					}
					GetDataSourceFindById(gsA.DataSourceId).Action_OK();
					break;

				case gsEnum.ToolBarAction.Cancel:
					GetDataSourceFindById(gsA.DataSourceId).Action_Cancel();
					break;

				// ChangeView reuses DataSourceId as the view id and redraws through Run with the
				// current CardKind.
				case gsEnum.ToolBarAction.ChangeView:
					Run(gsA.DataSourceId);
					break;

				// Custom actions run their own DoAction with themselves as argument.
				case gsEnum.ToolBarAction.Custom:
					gsA.DoAction(gsA);
					break;
				

			}
		}

		/// <summary>
		/// All nine actions share order 0; the English codes are the lookup keys used by
		/// CreateDefaultToolBar and toolbar clicks, the second string is the caption.
		/// </summary>
		public void CreateDefaultActions(string ActionsId, string DataSourcesId)
		{
			ActionAdd(ActionsId, 0, "First", "Primero", gsEnum.ToolBarAction.First, DataSourcesId);
			ActionAdd(ActionsId, 0, "Prior", "Anterior", gsEnum.ToolBarAction.Prior, DataSourcesId);
			ActionAdd(ActionsId, 0, "Next", "Siguiente", gsEnum.ToolBarAction.Next, DataSourcesId);
			ActionAdd(ActionsId, 0, "Last", "Último", gsEnum.ToolBarAction.Last, DataSourcesId);

			ActionAdd(ActionsId, 0, "Insert", "Insertar", gsEnum.ToolBarAction.Insert, DataSourcesId);
			ActionAdd(ActionsId, 0, "Delete", "Eliminar", gsEnum.ToolBarAction.Delete, DataSourcesId);

			ActionAdd(ActionsId, 0, "Ok", "Aceptar", gsEnum.ToolBarAction.Ok, DataSourcesId);
			ActionAdd(ActionsId, 0, "Cancel", "Cancelar", gsEnum.ToolBarAction.Cancel, DataSourcesId);

			ActionAdd(ActionsId, 0, "Edit", "Modificar", gsEnum.ToolBarAction.Edit, DataSourcesId);
		}

		/// <summary>
		/// Fixed layout of 80 by 300 at left 900, top 100, with 3 rows and 1 column to fit Insert,
		/// Edit and Delete. Each repeated lookup returns the same toolbar after the first call
		/// creates it.
		/// </summary>
		public void CreateDefaultToolBar(string ToolBarId, string DataSourcesId, string ActionsId)
		{
			GetDataToolBarFindById(ToolBarId).Top = 100;
			GetDataToolBarFindById(ToolBarId).Left = 900;
			GetDataToolBarFindById(ToolBarId).Width = 80;
			GetDataToolBarFindById(ToolBarId).Height = 300;
			GetDataToolBarFindById(ToolBarId).Rows = 3;
			GetDataToolBarFindById(ToolBarId).Cols = 1;
			// ViewId equals the toolbar id here, so it appears only when Run is called with
			// ToolBarId.
			GetDataToolBarFindById(ToolBarId).ViewId = ToolBarId;

			GetDataToolBarFindById(ToolBarId).DataSource = GetDataSourceFindById(DataSourcesId);

			// Only actions already created in the group are added, so CreateDefaultActions or
			// ActionAdd with these codes must run first.
			if (GetDataActionFindById(ActionsId).ActionCollectionFindByName("Insert") != null)
			{
				ToolBarActionAdd(ToolBarId, GetDataActionFindById(ActionsId).ActionCollectionFindByName("Insert"));
			}

			if (GetDataActionFindById(ActionsId).ActionCollectionFindByName("Edit") != null)
			{
				ToolBarActionAdd(ToolBarId, GetDataActionFindById(ActionsId).ActionCollectionFindByName("Edit"));
			}

			if (GetDataActionFindById(ActionsId).ActionCollectionFindByName("Delete") != null)
			{
				ToolBarActionAdd(ToolBarId, GetDataActionFindById(ActionsId).ActionCollectionFindByName("Delete"));
			}
		}

		/// <summary>
		/// As the overload above, with the caller's position; the toolbar still only shows for a
		/// view with the same id.
		/// </summary>
		public void CreateDefaultToolBar(string ToolBarId, string DataSourcesId, string ActionsId, int Left, int Top)
		{
			GetDataToolBarFindById(ToolBarId).Top = Top;
			GetDataToolBarFindById(ToolBarId).Left = Left;
			GetDataToolBarFindById(ToolBarId).Width = 80;
			GetDataToolBarFindById(ToolBarId).Height = 300;
			GetDataToolBarFindById(ToolBarId).Rows = 3;
			GetDataToolBarFindById(ToolBarId).Cols = 1;
			GetDataToolBarFindById(ToolBarId).ViewId = ToolBarId;

			GetDataToolBarFindById(ToolBarId).DataSource = GetDataSourceFindById(DataSourcesId);

			if (GetDataActionFindById(ActionsId).ActionCollectionFindByName("Insert") != null)
			{
				ToolBarActionAdd(ToolBarId, GetDataActionFindById(ActionsId).ActionCollectionFindByName("Insert"));
			}

			if (GetDataActionFindById(ActionsId).ActionCollectionFindByName("Edit") != null)
			{
				ToolBarActionAdd(ToolBarId, GetDataActionFindById(ActionsId).ActionCollectionFindByName("Edit"));
			}

			if (GetDataActionFindById(ActionsId).ActionCollectionFindByName("Delete") != null)
			{
				ToolBarActionAdd(ToolBarId, GetDataActionFindById(ActionsId).ActionCollectionFindByName("Delete"));
			}
		}

		/// <summary>
		/// Lets the toolbar show on a view whose id differs from the toolbar id.
		/// </summary>
		public void CreateDefaultToolBar(string ToolBarId, string DataSourcesId, string ActionsId, int Left, int Top, string ViewId)
		{
			GetDataToolBarFindById(ToolBarId).Top = Top;
			GetDataToolBarFindById(ToolBarId).Left = Left;
			GetDataToolBarFindById(ToolBarId).Width = 80;
			GetDataToolBarFindById(ToolBarId).Height = 300;
			GetDataToolBarFindById(ToolBarId).Rows = 3;
			GetDataToolBarFindById(ToolBarId).Cols = 1;
			GetDataToolBarFindById(ToolBarId).ViewId = ViewId;

			GetDataToolBarFindById(ToolBarId).DataSource = GetDataSourceFindById(DataSourcesId);

			if (GetDataActionFindById(ActionsId).ActionCollectionFindByName("Insert") != null)
			{
				ToolBarActionAdd(ToolBarId, GetDataActionFindById(ActionsId).ActionCollectionFindByName("Insert"));
			}

			if (GetDataActionFindById(ActionsId).ActionCollectionFindByName("Edit") != null)
			{
				ToolBarActionAdd(ToolBarId, GetDataActionFindById(ActionsId).ActionCollectionFindByName("Edit"));
			}

			if (GetDataActionFindById(ActionsId).ActionCollectionFindByName("Delete") != null)
			{
				ToolBarActionAdd(ToolBarId, GetDataActionFindById(ActionsId).ActionCollectionFindByName("Delete"));
			}
		}

		
	}
}
