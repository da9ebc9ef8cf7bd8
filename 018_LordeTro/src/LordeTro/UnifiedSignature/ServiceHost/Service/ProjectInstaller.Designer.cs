namespace LordeTro.UnifiedSignature.ServiceHost.Service
{
    partial class ProjectInstaller
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.LordeTroServiceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.LordeTroServiceInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // LordeTroServiceProcessInstaller
            // 
            this.LordeTroServiceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.LordeTroServiceProcessInstaller.Password = null;
            this.LordeTroServiceProcessInstaller.Username = null;
            // 
            // LordeTroServiceInstaller
            // 
            this.LordeTroServiceInstaller.Description = "U-BTech Unified Signature Service";
            this.LordeTroServiceInstaller.DisplayName = "U-BTech Unified Signature Service";
            this.LordeTroServiceInstaller.ServiceName = "U-BTech Unified Signature Service";
            this.LordeTroServiceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.LordeTroServiceProcessInstaller,
            this.LordeTroServiceInstaller});
        }

        #endregion

        public System.ServiceProcess.ServiceProcessInstaller LordeTroServiceProcessInstaller;
        public System.ServiceProcess.ServiceInstaller LordeTroServiceInstaller;
    }
}
