/*
 * WPF window that hosts a local report. A constructor takes the embedded report resource name, the
 * dataset name and the rows, either as an IEnumerable or as a DataTable, and wraps them in a
 * ReportDataSource. SetParametro only queues name/value pairs. The queued pairs, the data source
 * and the resource are applied to the viewer in its Load handler, so parameters must be set before
 * the window is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

using Microsoft.Reporting.WinForms;

namespace Main.REPORTS
{
    /// <summary>
    /// Interaction logic for TelaReport.xaml
    /// </summary>
    public partial class TelaReport : System.Windows.Window
    {
        #region DADOS DO CONSTRUTOR
        private string dataSet = "DataSet";
        private IEnumerable dados;
        private ReportDataSource reportDataSource;
        private string nameSpaceReport;
        private ReportParameter[] parametros;
        #endregion

        private List<string[]> listParametros = new List<string[]>();

        public TelaReport(string pCaminhoReport, string pDataSet, IEnumerable pDados)
        {
            InitializeComponent();

            this.dados = pDados;
            this.dataSet = pDataSet;
            this.nameSpaceReport = pCaminhoReport;

            // The dataset name given here is the name the report definition uses to refer to these
            // rows.
            this.reportDataSource = new ReportDataSource(dataSet, dados);

            this._reportViewer.Load += new System.EventHandler(this.ReportViewer_Load);
        }

        public TelaReport(string pCaminhoReport, string pDataSet, System.Data.DataTable data)
        {
            InitializeComponent();

            this.nameSpaceReport = pCaminhoReport;

            this.reportDataSource = new ReportDataSource(pDataSet, data);

            this._reportViewer.Load += new System.EventHandler(this.ReportViewer_Load);
        }

        public void SetParametro(string[] pParametros)
        {
            // Reads the array as alternating names and values: {"a","1","b","2"} queues a=1 and
            // b=2; with an odd length, pParametros[i + 1] runs past the end and throws.
            for (int i = 0; i < pParametros.Length; i = i + 2)
                this.SetParametro(pParametros[i], pParametros[i + 1]);
        }

        public void SetParametro(string pNomeParametro, string pValor)
        {
            this.listParametros.Add(new string[] { pNomeParametro, pValor });
        }

        private bool _isReportViewerLoaded;

        private void ReportViewer_Load(object sender, System.EventArgs e)
        {
            // Load can fire more than once, and this flag keeps the data source and the parameters
            // from being added a second time.
            if (!this._isReportViewerLoaded)
            {
                this._reportViewer.LocalReport.DataSources.Add(reportDataSource);
                this._reportViewer.LocalReport.ReportEmbeddedResource = this.nameSpaceReport;

                if (this.listParametros.Count > 0)
                {
                    this.parametros = new ReportParameter[this.listParametros.Count];

                    for (int i = 0; i < this.listParametros.Count; i++)
                        this.parametros[i] = new ReportParameter(this.listParametros[i][0], this.listParametros[i][1]);

                    this._reportViewer.LocalReport.SetParameters(this.parametros);
                }

                this._reportViewer.RefreshReport();
                this._reportViewer.Size = new System.Drawing.Size(784, 562);
                this._reportViewer.TabIndex = 0;
            }

            this._isReportViewerLoaded = true;
        }
    }
}
