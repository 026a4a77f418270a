/*
 * Controller for customer records that delegates to ClienteModel and to the state and city models.
 * Customer searches store their result in the public listCliente field, so the last search stays
 * readable after the call. Failures are handled in three ways: saving returns false and city
 * lookup returns null, both after passing the exception to CONTROLLER_TrataException, while delete
 * only shows a message box.
 */
using System;
using System.Collections.Generic;

using System.Data.Sql;
using System.Data.SqlClient;

using Core.UTIL;
using Core.MVC;
using Core.HELPERS;
using Core.ENUM;
using Main.MODELS._Cadastros;
using Main.OBJETOS;
using Main.MODELS._Auxiliares;

namespace Main.CONTROLLERS
{
	public class ClienteController : CONTROLLER
	{
		public ClienteModel model = new ClienteModel();
		public EstadoModel estadoModel = new EstadoModel();
		public CidadeModel cidadeModel = new CidadeModel();

		public Cliente cliente = new Cliente();

		/// <summary>
		/// Both GetListClientes overloads overwrite this list, so it always holds the result of the
		/// most recent search.
		/// </summary>
		public List<Cliente> listCliente;
		public int indexList;
		
		#region CustomCtrl

		/// <summary>
		/// Exceptions from the model are not rethrown: the caller sees false and the exception goes
		/// to CONTROLLER_TrataException.
		/// </summary>
		public bool SalvarCliente(Cliente pCliente)
		{
			try
			{
				// Salvar takes no argument, so the customer must be set on the model first.
				model.SetCliente(pCliente);
				
				return model.Salvar();
			}
			catch (Exception ex)
			{
				CONTROLLER_TrataException(ex);
				return false;
			}
		}

		public void GetListClientes(Cliente pFiltroClient=null)
		{
			if (pFiltroClient != null)
			{
				listCliente = model.BuscaClientes(pFiltroClient);
				return;
			}
			listCliente = model.BuscaClientes(pFiltroClient);
		}

		
		/// <summary>
		/// Busca todos os clientes cadastrados
		/// </summary>
		/// <returns>Lista de clientes</returns>
		internal System.Collections.IEnumerable GetListClientes(string pFiltroGeral = null)
		{
			// A null or empty filter loads every customer; any other text uses the general search.
			if (!String.IsNullOrEmpty(pFiltroGeral))
				listCliente = model.BuscaGeralClientes(pFiltroGeral);
			else
				listCliente = model.BuscaAllClientes();
			return listCliente;
		}
		#region NonDB
		internal List<Estado> GetListEstados()
		{
			return this.estadoModel.GetListEstados();
		}

		internal List<Cidade> GetListCidades(long pEstadoId)
		{
			// An id of 0 returns null without calling the model, so callers must handle null here
			// as well as on failure.
			if (pEstadoId == 0)
				return null;
			try
			{
				return this.cidadeModel.GetListCidades(pEstadoId);
			}
			catch (Exception e)
			{
				CONTROLLER_TrataException(e);
				return null;
			}
		}
		#endregion NonDB
		#endregion


		public void DeleteCliente(Cliente pCliente)
		{
			try
			{
				// Errors are shown to the user and swallowed, so the caller cannot tell whether
				// the delete succeeded.
				model.Deletar(pCliente);
			}
			catch (Exception ex)
			{
				System.Windows.MessageBox.Show("Não foi possível deletar profissional. Motivo: " + ex.Message);
			}
		}

		internal Int64 GetProximoCodigo()
		{
			return this.model.GetProximoCodigo();
		}

		internal EstatisticaCliente GetEstatistica(long pClienteId)
		{
			return this.model.GetEstatistica(pClienteId);
		}

		internal Cliente GetClientebyId(long pClienteId)
		{
			return model.GetClienteById(pClienteId);
		}
	}
}
