/*
 * Reads a professional's client portfolio from tcarteira_clientes joined with tclientes. Each row
 * carries the client's name and is mapped onto the type the caller names.
 */
using System.Collections.Generic;
using System.Windows;

using Core;
using Core.MVC;
using Main.OBJETOS;
using Main.CONTROLLERS;

namespace Main.MODELS._Servicos
{
	public class CarteiraClientesModel : MODEL
	{

        private string TABELA = "tcarteira_clientes";


		public CarteiraClientesModel()
		{
            base.MODEL_SetTabela(TABELA);
		}


        /// <summary>
        /// Rows whose cliente_id has no matching client in tclientes are dropped by the join
        /// condition in the WHERE clause. Each result is read as T, the type chosen by the caller.
        /// </summary>
        internal System.Collections.IEnumerable GetList<T>(long pProfissional_id)
        { 
            string vSql = @"Select cli.nome 
                                  , carteira.id
                                  , carteira.profissional_id
                                  , carteira.cliente_id
                                  , carteira.ativo
                               FROM tcarteira_clientes carteira
                                  , tclientes  cli
                              WHERE carteira.cliente_id = cli.ID
                                AND carteira.profissional_id = " + pProfissional_id;

            return db.SelectFromSql<T>(vSql);

        }

    }
}
