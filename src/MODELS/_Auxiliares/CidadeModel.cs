/*
 * Builds SQL fragments for saving the held cidade object, checks a city before holding it, and
 * lists cities by state through the base model's db. The GetCampos and GetValores methods read
 * whatever cidade holds, so SetCidade or a direct assignment must come first, and the insert field
 * list and value list must stay in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.MVC;
using Main.OBJETOS;

namespace Main.MODELS._Auxiliares
{
    public class CidadeModel : MODEL
    {
        public string TABELA = "tcidades";
        public Cidade cidade = new Cidade();

        public CidadeModel()
        {
            this.MODEL_SetTabela(TABELA);
        }

        /// <summary>
        /// Doubles backslashes and single quotes so the name stays inside a quoted SQL literal.
        /// Null comes back as null, which string.Format writes as an empty string.
        /// </summary>
        private static string EscapaSql(string valor)
        {
            if (valor == null)
            {
                return null;
            }
            return valor.Replace("\\", "\\\\").Replace("'", "''");
        }

        public string GetCamposToUpdate()
        {
            return string.Format(" id = {0},estado_id = {1},nome = '{2}'",
                cidade.id,cidade.estado_id,EscapaSql(cidade.nome));
        }

        public string GetCamposToInsert()
        {
            return " estado_id,nome  ";
        }

        public string GetValoresToInsert()
        {
            return string.Format(" {0},'{1}' ", cidade.estado_id, EscapaSql(cidade.nome));
        }

        public void SetCidade(Cidade pCidade)
        {
            if (pCidade.nome == string.Empty)
            {
                throw new EstadoException("Nome deve ser inserido.");
            }
            this.cidade = pCidade; ;
        }

        public bool Salvar(List<Cidade> pListCidades, string pWhere)
        {
            return this.MODEL_AtualizaLista(TABELA, pListCidades, pWhere);
        }

        public List<Cidade> GetListCidades(long pEstadoId)
        {
            return db.Select<Cidade>(this.TABELA, "*", "estado_id = " + pEstadoId, "nome");
        }

        /// <summary>
        /// A pId of 0 means no state filter, and "1=1" keeps every row; any other value filters by
        /// estado_id. Both cases sort by nome.
        /// </summary>
        public List<T> GetList<T>(string pTabela, long pId = 0)
        {
            if (pId == 0)
            {
                return db.Select<T>(pTabela, "*", "1=1", "nome");  
            }
            return db.Select<T>(pTabela, "*", "estado_id = " + pId , "nome");
        }
    }
}
