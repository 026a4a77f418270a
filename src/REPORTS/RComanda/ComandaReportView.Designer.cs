namespace Main.REPORTS.RComanda
{
    partial class ComandaReportView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource1 = new Microsoft.Reporting.WinForms.ReportDataSource();
            this.reportViewer1 = new Microsoft.Reporting.WinForms.ReportViewer();
            this.comandaReportViewObjBindingSource2 = new System.Windows.Forms.BindingSource(this.components);
            this.ComandaReportViewObjBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.comandaReportViewObjBindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.comandaReportViewObjBindingSource2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComandaReportViewObjBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comandaReportViewObjBindingSource1)).BeginInit();
            this.SuspendLayout();
            // 
            // reportViewer1
            // 
            this.reportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            reportDataSource1.Name = "ComandaReportDataSet";
            reportDataSource1.Value = this.listReport;
            this.reportViewer1.LocalReport.DataSources.Add(reportDataSource1);
            this.reportViewer1.LocalReport.ReportEmbeddedResource = "Main.REPORTS.RComanda.ComandaReport.rdlc";
            this.reportViewer1.Location = new System.Drawing.Point(0, 0);
            this.reportViewer1.Name = "reportViewer1";
            this.reportViewer1.Size = new System.Drawing.Size(784, 562);
            this.reportViewer1.TabIndex = 0;
            this.reportViewer1.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.FullPage;
            // 
            // comandaReportViewObjBindingSource2
            // 
            this.comandaReportViewObjBindingSource2.DataSource = typeof(ComandaReportViewObj);
            // 
            // ComandaReportViewObjBindingSource
            // 
            this.ComandaReportViewObjBindingSource.DataSource = typeof(ComandaReportViewObj);
            // 
            // comandaReportViewObjBindingSource1
            // 
            this.comandaReportViewObjBindingSource1.DataSource = typeof(ComandaReportViewObj);
            // 
            // ComandaReportView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 562);
            this.Controls.Add(this.reportViewer1);
            this.Name = "ComandaReportView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Relatório de Comandas";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.ComandaReportView_Load);
            ((System.ComponentModel.ISupportInitialize)(this.comandaReportViewObjBindingSource2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComandaReportViewObjBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comandaReportViewObjBindingSource1)).EndInit();
            this.ResumeLayout(false);
        }

        private Microsoft.Reporting.WinForms.ReportViewer reportViewer1;
        private System.Windows.Forms.BindingSource ComandaReportViewObjBindingSource;
        private System.Windows.Forms.BindingSource comandaReportViewObjBindingSource1;
        private System.Windows.Forms.BindingSource comandaReportViewObjBindingSource2;
    }
}
