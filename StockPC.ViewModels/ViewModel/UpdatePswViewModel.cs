/*
 * Drives the change-password dialog as a singleton. It validates the three password fields against
 * each other and against the password cached in UserInfoHelper at login, then sends a request with
 * code 1007 through the current trade client. The cancel command drops the shared instance, so the
 * next Instance() call starts with empty fields.
 */
using MicroMvvm;
using Newtonsoft.Json;
using StockPC.Models;
using StockPC.ViewModels.Comm;
using System;
using System.Windows.Input;
using Utilities;

namespace StockPC.ViewModels.ViewModel
{
    public class UpdatePswViewModel : ObservableObject
    {
        private static UpdatePswViewModel _instance;


        private string _OldPSW;
        private string _NewPSW;
        private string _NewPSWT;

        /// <summary>
        /// Returns the same instance until CannelExecuteChanged clears it.
        /// </summary>
        public static UpdatePswViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new UpdatePswViewModel();
            }
            return _instance;
        }

        private UpdatePswViewModel()
        {
        }


        public string OldPSW
        {
            get { return _OldPSW; }
            set
            {
                if (_OldPSW != value)
                {
                    _OldPSW = value;
                    base.RaisePropertyChanged("OldPSW");
                }
            }
        }
        public string NEwPSW
        {
            get { return _NewPSW; }
            set
            {
                if (_NewPSW != value)
                {
                    _NewPSW = value;
                    base.RaisePropertyChanged("NEwPSW");
                }
            }
        }
        public string NEwPSWT
        {
            get { return _NewPSWT; }
            set
            {
                if (_NewPSWT != value)
                {
                    _NewPSWT = value;
                    base.RaisePropertyChanged("NEwPSWT");
                }
            }
        }

        //取消命令
        public ICommand CannelCommand
        {
            get
            {
                return new RelayCommand(CannelExecuteChanged, CannelCanExecuteChanged);
            }
        }

        /// <summary>
        /// Clears the singleton before closing, so the typed passwords are not shown again when the
        /// dialog reopens.
        /// </summary>
        public void CannelExecuteChanged()
        {
            _instance = null;
            if (this.CloseAction != null)
            {
                this.CloseAction();
            }
        }

        public bool CannelCanExecuteChanged()
        {
            return true;
        }

        //登录命令
        public ICommand LoginCommand
        {
            get
            {
                return new RelayCommand(LoginExecuteChanged, LoginCanExecuteChanged);
            }
        }


        /// <summary>
        /// Checks run in order: all fields filled, old password matches the login password, the new
        /// password differs from the old, and both entries of the new password agree. All
        /// comparisons use trimmed text except UserInfoHelper.Password, which is stored as typed at
        /// login. Sending requires ServerHelper.tSClient to have been created by a login; no reply
        /// is handled here.
        /// </summary>
        public void LoginExecuteChanged()
        {

            if (string.IsNullOrEmpty(OldPSW) || string.IsNullOrEmpty(NEwPSW) || string.IsNullOrEmpty(NEwPSWT))
            {
                Utilities.StockMessageBox.Show("密码不能为空值！");
                return;
            }
            if (OldPSW.Trim() != UserInfoHelper.Password)
            {
                Utilities.StockMessageBox.Show("原始密码不正确！");
                return;
            }
            // Compares the old password with the confirmation field; the check for both new
            // entries being equal follows right after.
            if(OldPSW.Trim()==NEwPSWT.Trim())
            {
                Utilities.StockMessageBox.Show("新密码与初始密码一致！");
                return;
            }


            if (NEwPSW.Trim() != NEwPSWT.Trim())
            {
                Utilities.StockMessageBox.Show("新密码两次输入不一致！");
                return;
            }

            PswModel psm = new PswModel();
            psm.newPassword = NEwPSW.Trim();
            psm.oldPassword = OldPSW.Trim();
            ReqUpdatePswModel request = new ReqUpdatePswModel();
            // Both passwords are sent trimmed, matching the values that were compared above.
            request.code = 1007;
            request.data = psm;
            ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(request));
        }

        public bool LoginCanExecuteChanged()
        {
            return true;
        }
        //关闭窗口
        public Action CloseAction { get; set; }
    }

}
