// Substitui o Microsoft ReportViewer para WinForms (renderizador de relatórios .rdlc, sem pacote
// disponível para este alvo): guarda o relatório, as fontes de dados e os parâmetros que recebe,
// mas não desenha o relatório; no lugar dele mostra um aviso com o nome e o total de registros.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public enum DisplayMode
    {
        Normal,
        PrintLayout
    }

    public enum ZoomMode
    {
        Percent,
        PageWidth,
        FullPage
    }

    /// <summary>
    /// Uma fonte de dados do relatório: o nome do conjunto de dados no .rdlc e os dados.
    /// </summary>
    public class ReportDataSource
    {
        public ReportDataSource() { }

        public ReportDataSource(string pNome, object pValor)
        {
            Name = pNome;
            Value = pValor;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }

    /// <summary>
    /// Um parâmetro do relatório.
    /// </summary>
    public class ReportParameter
    {
        public ReportParameter(string pNome, string pValor)
        {
            Name = pNome;
            Value = pValor;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
    }

    /// <summary>
    /// O relatório local: definição embutida, fontes de dados e parâmetros.
    /// </summary>
    public class LocalReport
    {
        private readonly Dictionary<string, ReportParameter> parametros = new Dictionary<string, ReportParameter>();

        public LocalReport()
        {
            DataSources = new Collection<ReportDataSource>();
        }

        /// <summary>Nome do recurso embutido com a definição (.rdlc).</summary>
        public string ReportEmbeddedResource { get; set; }

        public Collection<ReportDataSource> DataSources { get; private set; }

        public void SetParameters(IEnumerable<ReportParameter> pParametros)
        {
            foreach (ReportParameter parametro in pParametros)
                parametros[parametro.Name] = parametro;
        }

        /// <summary>
        /// Resumo do que foi recebido: relatório, total de registros e parâmetros.
        /// </summary>
        internal string Resumo()
        {
            int registros = DataSources.Sum(d => Conta(d.Value));
            string texto = String.Format("Relatório {0}: {1} registro(s).", ReportEmbeddedResource, registros);
            if (parametros.Count > 0)
                texto += "\nParâmetros: " + String.Join(", ", parametros.Values.Select(p => p.Name + " = " + p.Value));
            return texto;
        }

        private static int Conta(object pDados)
        {
            if (pDados is DataTable)
                return ((DataTable)pDados).Rows.Count;
            if (pDados is IEnumerable)
                return ((IEnumerable)pDados).Cast<object>().Count();
            return pDados == null ? 0 : 1;
        }
    }

    /// <summary>
    /// Visualizador de relatórios. Guarda o que recebe; RefreshReport mostra, no lugar do
    /// relatório, um aviso com o nome, o total de registros e os parâmetros.
    /// </summary>
    public class ReportViewer : UserControl
    {
        private readonly Label aviso = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };

        public ReportViewer()
        {
            LocalReport = new LocalReport();
            ZoomMode = ZoomMode.Percent;
            Controls.Add(aviso);
        }

        public LocalReport LocalReport { get; private set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ZoomMode ZoomMode { get; set; }

        public DisplayMode DisplayMode { get; private set; }

        public void SetDisplayMode(DisplayMode pModo)
        {
            DisplayMode = pModo;
        }

        public void RefreshReport()
        {
            aviso.Text = LocalReport.Resumo() + "\nA visualização de relatórios não está disponível nesta instalação.";
        }
    }
}
