/*
 * Builds SQL fragments for the "testados" table from the current estado and reads state lists from
 * it. SetEstado checks and stores the record that the update and insert fragments are built from.
 * The text values are escaped before being placed inside quoted literals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Main.OBJETOS;
using Core.MVC;

namespace Main.MODELS._Auxiliares
{
    public class EstadoModel : MODEL
    {
        public string TABELA = "testados";
        public Estado estado = new Estado();

        public EstadoModel()
        {
            this.MODEL_SetTabela(TABELA);
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal. A null stays
        /// null, and String.Format renders it as empty.
        /// </summary>
        private static string Escapa(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        public string GetCamposToUpdate()
        {
            // The SET list also rewrites id with the record's own id.
            return String.Format(" id={0}, sigla='{1}',nome='{2}' "
                , estado.id, Escapa(estado.sigla), Escapa(estado.nome));
        }

        public string GetCamposToInsert()
        {
            // The column order here must match the value order in GetValoresToInsert. id is left
            // out of both.
            return  " sigla,nome  ";
        }

        public string GetValoresToInsert()
        {
            return String.Format(" '{0}','{1}' "
                , Escapa(estado.sigla), Escapa(estado.nome));
        }

        public void SetEstado(Estado pEstado)
        {
            // Only an exactly empty name is rejected, and sigla is checked only for null, so a
            // null name or an empty sigla passes.
            if (pEstado.nome == String.Empty)
            {
                throw new EstadoException("Nome deve ser inserido.");
            }
            if (pEstado.sigla == null)
            {
                throw new EstadoException("Sigla deve ser inserida.");
            }
            estado = pEstado;

        }

        public bool Salvar(List<Estado> pListEstados, string pWhere)
        {

            return this.MODEL_AtualizaLista<Estado>(TABELA, pListEstados, pWhere);
            
        }

        public List<Estado> GetListEstados()
        {
            return db.Select<Estado>("testados", "*", "", "nome");
        }

        public List<T> GetList<T>(string pTabela, long pId = 0)
        {
            // A pId of 0 means all rows, using the always-true filter "1=1". Any other value
            // filters by id. Both cases sort by nome.
            if (pId == 0)
            {
                return db.Select<T>(pTabela, "*", "1=1", "nome");
            }
            return db.Select<T>(pTabela, "*", "id = " + pId, "nome"); ;
        }
    }
}
