/*
 * Builds a WHERE filter for bills from an optional number and installment plus issue and due date
 * ranges that are always applied, then selects the matching rows from ttitulos.
 */
using Core.DATABASE;
using Core.MVC;
using Main.OBJETOS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Main.MODELS._Financeiro
{
    public class TitulosModel : MODEL
    {
        private string TABELA = "ttitulos";


        public TitulosModel()
        {
            this.MODEL_SetTabela(TABELA);
        }

        internal List<Titulo> GetListTitulos(long numero, long parcela, DateTime dtEmissaoIni, DateTime dtEmissaoFim, DateTime dtVencimentoIni, DateTime dtVencimentofim)
        {
            StringBuilder filtro = new StringBuilder();
            


            // Zero means no filter on the number, and the same holds for parcela below.
            if (numero != 0)
            {
                filtro.Append(" AND numero_titulo = " + numero);
            }

            if (parcela != 0)
            {
                filtro.Append(" AND parcela = " + parcela);
            }

            filtro.Append(String.Format(" AND data_emissao BETWEEN {0} AND {1} ", DataBaseAdapter.FormatDateToSql(dtEmissaoIni), DataBaseAdapter.FormatDateToSql(dtEmissaoFim)));
            filtro.Append(String.Format(" AND data_vencimento BETWEEN {0} AND {1} ", DataBaseAdapter.FormatDateToSql(dtVencimentoIni), DataBaseAdapter.FormatDateToSql(dtVencimentofim)));

            // Every clause starts with " AND", and the two date clauses are always present, so
            // cutting the first four characters drops the leading AND; with numero 5 the filter
            // becomes " numero_titulo = 5 AND data_emissao BETWEEN ...".
            return db.Select<Titulo>(TABELA, filtro: filtro.ToString().Substring(4));
        }
    }
}
