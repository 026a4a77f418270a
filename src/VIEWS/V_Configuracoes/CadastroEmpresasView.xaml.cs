/*
 * Window code for editing the company record. On load it takes the first company the controller
 * returns, keeps it in the empresa field and fills the text boxes and logo from it. On save it
 * copies the boxes and whatever viewHelper reads from the logo image back into that same object
 * and hands it to the controller. The upload button only changes the displayed image; the logo
 * value is read from that image at save time.
 */
using Core.MVC;
using Core.INTERFACES;
using Main.CONTROLLERS;
using Main.OBJETOS;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Core.HELPERS;

namespace Main.VIEWS.V_Configuracoes
{
    /// <summary>
    /// Interação lógica para CadastroEmpresasView.xaml
    /// </summary>
    public partial class CadastroEmpresasView : VIEW, ICadastro
    {
        public EmpresaController controller = new EmpresaController();
        public Empresa empresa = new Empresa();

        public CadastroEmpresasView()
        {
            InitializeComponent();
            this.VIEW_SetMenuBar(this.MenuBar, "S,C");
        }

        private Empresa GetEmpresaFromView(bool pValidar = true)
        {
        
            // Values are written into the existing empresa object, so any other data the loaded
            // record holds is kept and saved with it.
            empresa.razao_social = viewHelper.GetStringValue(txtRazaoSocial);
            empresa.nome_fantasia = viewHelper.GetStringValue(txtNomeFantasia);
            empresa.url_logo = viewHelper.GetStringValue(imgLogoEmpresa);
            empresa.cnpj = viewHelper.GetStringValue(txtCnpj);
            empresa.endereco = viewHelper.GetStringValue(txtEndereco);

            return empresa;
        }

       
        public void btnImgUpload_Click(object sender, RoutedEventArgs e)
        {
            string pathOrigemArq = FileHelper.SelecionaImagem();
            imgLogoEmpresa.Source = FileHelper.GetImagem(pathOrigemArq);
        }

        #region ICadastro Members

        public void MostrarEmpresa()
        {
            base.viewHelper.SetValue(txtRazaoSocial, empresa.razao_social, false);
            base.viewHelper.SetValue(txtNomeFantasia, empresa.nome_fantasia, false);
            base.viewHelper.SetValue(txtEndereco, empresa.endereco, false);
            base.viewHelper.SetValue(txtCnpj, empresa.cnpj, false);
            base.viewHelper.SetImagem(imgLogoEmpresa, empresa.url_logo);
        }

        #endregion

        private void VIEW_Loaded(object sender, RoutedEventArgs e)
        {
            Empresa loadEmpresa = controller.GetListEmpresas(null).FirstOrDefault();
            // With no company returned, the fields stay empty and saving sends the blank Empresa
            // created with the view.
            if (loadEmpresa != null)
            {
                this.empresa = loadEmpresa;
                MostrarEmpresa();
            }
        }

        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            empresa = GetEmpresaFromView();
            this.controller.SalvaEmpresa(empresa);
        }
    }
}
