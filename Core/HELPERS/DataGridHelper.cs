using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Core.HELPERS
{
    /// <summary>
    /// Leitura das linhas de DataGrids editáveis, modo de edição e grade em matriz.
    /// </summary>
    public static class DataGridHelper
    {
        /// <summary>
        /// Confirma a edição pendente (célula e linha) e devolve as linhas da grade numa nova
        /// List do tipo dos itens da fonte (List&lt;TipoMovimento&gt;, ...), sem a linha de
        /// inclusão vazia.
        /// </summary>
        public static IList GetListAtualizado(DataGrid pGrade)
        {
            pGrade.CommitEdit(DataGridEditingUnit.Row, true);
            Type tipo = TipoDoItem(pGrade.ItemsSource);
            var lista = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(tipo));
            foreach (object item in pGrade.Items)
            {
                if (item != CollectionView.NewItemPlaceholder && tipo.IsInstanceOfType(item))
                    lista.Add(item);
            }
            return lista;
        }

        /// <summary>
        /// O mesmo que GetListAtualizado: as linhas da grade com a edição pendente incluída.
        /// </summary>
        public static IList GetItensAtualizados(DataGrid pGrade)
        {
            return GetListAtualizado(pGrade);
        }

        /// <summary>
        /// A própria fonte de dados da grade (o objeto em ItemsSource); sem fonte, os itens.
        /// </summary>
        public static IEnumerable GetValues(DataGrid pGrade)
        {
            return pGrade.ItemsSource ?? pGrade.Items.Cast<object>().Where(i => i != CollectionView.NewItemPlaceholder).ToList();
        }

        /// <summary>
        /// Libera (true) ou impede (false) que a própria grade inclua e exclua linhas; as células
        /// continuam editáveis (a tela inclui e exclui pelos seus botões).
        /// </summary>
        public static void SetHabilitaAlteracao(DataGrid pGrade, bool pHabilita)
        {
            pGrade.CanUserAddRows = pHabilita;
            pGrade.CanUserDeleteRows = pHabilita;
        }

        /// <summary>
        /// Marca a linha como alterada e ainda não gravada ("*" no cabeçalho da linha).
        /// </summary>
        public static void SetRowAlterado(DataGridRow pLinha)
        {
            pLinha.Header = "*";
        }

        /// <summary>
        /// Monta a grade só de leitura a partir da matriz: a primeira coluna é o rótulo da linha
        /// (linhas), as demais são as colunas da matriz (colunas / linha_coluna_valor).
        /// </summary>
        public static void SetMatrizReadOnly(DataGrid pGrade, List<DataGridMatriz> pMatriz)
        {
            pGrade.IsReadOnly = true;
            pGrade.AutoGenerateColumns = false;
            pGrade.CanUserAddRows = false;
            pGrade.Columns.Clear();
            pGrade.Columns.Add(new DataGridTextColumn { Header = "", Binding = new Binding("linhas") });

            string[] colunas = pMatriz.Count > 0 && pMatriz[0].colunas != null ? pMatriz[0].colunas : new string[0];
            for (int c = 0; c < colunas.Length; c++)
                pGrade.Columns.Add(new DataGridTextColumn { Header = colunas[c], Binding = new Binding("linha_coluna_valor[" + c + "]") });

            pGrade.ItemsSource = pMatriz;
        }

        /// <summary>
        /// A tecla de excluir linha (Delete) está pressionada.
        /// </summary>
        public static bool isKeyDeletar()
        {
            return Keyboard.IsKeyDown(Key.Delete);
        }

        /// <summary>
        /// A tecla de nova linha (Insert) está pressionada.
        /// </summary>
        public static bool isKeyNovo()
        {
            return Keyboard.IsKeyDown(Key.Insert);
        }

        /// <summary>
        /// Tipo T da fonte IEnumerable&lt;T&gt;; object se não houver.
        /// </summary>
        private static Type TipoDoItem(IEnumerable pFonte)
        {
            if (pFonte == null)
                return typeof(object);
            Type enumeravel = pFonte.GetType().GetInterfaces().Concat(new[] { pFonte.GetType() })
                .FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumeravel == null ? typeof(object) : enumeravel.GetGenericArguments()[0];
        }
    }
}
