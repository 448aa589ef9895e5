using MicroMvvm;
using StockPC.ViewModelsKLine.Comm;
using System.Windows.Input;
using Newtonsoft.Json;
using StockPC.Models;
using Utilities;
using System;

namespace StockPC.ViewModelsKLine.ViewModel
{
    /// <summary>
    /// Backs the change-password dialog. One instance is cached until Cancel drops it.
    /// </summary>
    public class UpdatePswViewModel : ObservableObject
    {
        private static UpdatePswViewModel _ResultUpdatePsw;
        public static UpdatePswViewModel Instance()
        {
            if (_ResultUpdatePsw == null)
            {
                _ResultUpdatePsw = new UpdatePswViewModel();
            }
            return _ResultUpdatePsw;
        }
        private UpdatePswViewModel()
        {
        }

        private string _OldPSW ;
        private string _NewPSW ;
        private string _NewPSWT ;

        public String OldPSW
        {
            get
            {
                return _OldPSW;
            }

            set
            {
                if(_OldPSW!= value)
                {
                    _OldPSW = value;
                    RaisePropertyChanged("OldPSW");
                }
            }
        }

        public String NEwPSW
        {
            get
            {
                return _NewPSW;
            }

            set
            {
                if (_NewPSW != value)
                {
                    _NewPSW = value;
                    RaisePropertyChanged("NEwPSW");
                }
            }
        }

        public String NEwPSWT
        {
            get
            {
                return _NewPSWT;
            }

            set
            {
                if (_NewPSWT != value)
                {
                    _NewPSWT = value;
                    RaisePropertyChanged("NEwPSWT");
                }
            }
        }

        //取消
        #region 取消登录
        public ICommand CannelCommand
        {
            get
            {
                return new RelayCommand(CannelExecuteChanged, CannelCanExecuteChanged);
            }
        }

        public Action CloseAction { get; set; }

        public void CannelExecuteChanged()
        {
            // Dropping the cached instance makes the next Instance() call build a new one with
            // empty fields. Only Cancel does this; after a request is sent the typed values stay.
            _ResultUpdatePsw = null;
            if (CloseAction != null)
                CloseAction();
        }

        public bool CannelCanExecuteChanged()
        {
            return true;
        }
        #endregion 

        //确定

        #region 登录查询
        public ICommand LoginCommand
        {
            get
            {
                return new RelayCommand(LoginExecuteChanged, LoginCanExecuteChanged);
            }
        }

        public void LoginExecuteChanged()
        {
            // Emptiness is checked first because the checks below call Trim() on all three fields.
            if (String.IsNullOrEmpty(OldPSW) || String.IsNullOrEmpty(NEwPSW) || String.IsNullOrEmpty(NEwPSWT))
            {
                StockMessageBox.Show("密码不能为空值！");
                return;
            }

            // The typed value is trimmed before the comparison, but the stored password is not.
            if (OldPSW.Trim() != UserInfoHelper.Password)
            {
                StockMessageBox.Show("原始密码不正确！");
                return;

            }
            // This runs before the two new entries are compared. If the confirmation equals the
            // old password, this message is shown even when the two new entries differ.
            if (OldPSW.Trim() == NEwPSWT.Trim())
            {
                StockMessageBox.Show("新密码与初始密码一致！");
                return;
            }
            if (NEwPSW.Trim() != NEwPSWT.Trim())
            {
                StockMessageBox.Show("新密码两次输入不一致！");
                return;

            }
            PswModel pswModel = new PswModel();
            pswModel.newPassword = NEwPSW.Trim();
            pswModel.oldPassword = OldPSW.Trim();

            // The request is only sent here. No reply is awaited, and this method does not change
            // UserInfoHelper.Password.
            ReqUpdatePswModel req = new ReqUpdatePswModel();
            req.code = 1007;
            req.data = pswModel;
            String ss = JsonConvert.SerializeObject(req);
            ServerHelper.tSClient.sendMessage(ss);
          

        }

        public bool LoginCanExecuteChanged()
        {
            return true;
        }
        #endregion 


    }
}
