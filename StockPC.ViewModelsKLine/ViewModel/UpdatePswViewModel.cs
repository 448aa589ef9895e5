/*
 * Backs the change-password form with three bound fields for the old password, the new one and its
 * repeat. The cancel command drops the singleton and asks the view to close through CloseAction.
 * The other command validates the fields and stops at the first failure, showing one message box.
 * Only when every check passes does it serialize a code 1007 request with Json.NET and send it
 * through ServerHelper.tSClient; no reply is awaited here.
 */
using MicroMvvm;
using Newtonsoft.Json;
using StockPC.Models;using StockPC.ViewModelsKLine.Comm;
using System;
using System.Windows.Input;

namespace StockPC.ViewModelsKLine.ViewModel
{
    public class UpdatePswViewModel : ObservableObject
    {
        private static UpdatePswViewModel _instance = null;
        /// <summary>
        /// Creates the instance lazily. Cancelling resets _instance to null, so the next call after
        /// a cancel builds a fresh view model with empty fields.
        /// </summary>
        public static UpdatePswViewModel Instance()
        {
            if (_instance == null)
                _instance = new UpdatePswViewModel();

            return _instance;
        }
        private UpdatePswViewModel()
        {

        }
        string _OldPSW;
        public string OldPSW
        {
            get
            { return _OldPSW; }
            set
            {
                if (_OldPSW != value)
                {
                    _OldPSW = value;
                    this.RaisePropertyChanged("OldPSW");
                }
            }
        }
        string _NewPSW;
        public string NEwPSW
        {
            get
            { return _NewPSW; }
            set
            {
                if (_NewPSW != value)
                {
                    _NewPSW = value;
                    this.RaisePropertyChanged("NEwPSW");
                }
            }
        }
        string _NewPSWT;
        public string NEwPSWT
        {
            get
            { return _NewPSWT; }
            set
            {
                if (_NewPSWT != value)
                {
                    _NewPSWT = value;
                    this.RaisePropertyChanged("NEwPSWT");
                }
            }
        }
        #region cancelCommand 取消

        /// <summary>
        /// Each read of the property creates a new RelayCommand. Both can-execute methods return
        /// true.
        /// </summary>
        public ICommand CannelCommand
        {
            get
            {
                return new RelayCommand(CannelExecuteChanged, CannelCanExecuteChanged);
            }
        }

        /// <summary>
        /// Drops the singleton before closing so a reopened form starts empty. If CloseAction is
        /// unset, nothing closes but the instance is still dropped.
        /// </summary>
        public void CannelExecuteChanged()
        {
            _instance = null;
            CloseAction?.Invoke();

        }
        public bool CannelCanExecuteChanged()
        {
            return true;
        }
        #endregion

        #region loginCommand 登录

        public ICommand LoginCommand
        {
            get
            {
                return new RelayCommand(LoginExecuteChanged, LoginCanExecuteChanged);
            }
        }
        /// <summary>
        /// 修改密码
        /// </summary>
        public void LoginExecuteChanged()
        {
            // Null and empty fail here, but whitespace-only input passes this check and becomes
            // empty after the trims below.
            if (string.IsNullOrEmpty(OldPSW) ||

                string.IsNullOrEmpty(NEwPSW)||
                 string.IsNullOrEmpty(NEwPSWT))
            {
                Utilities.StockMessageBox.Show("密码不能为空值！");
                return;
            }
            // Only the entered value is trimmed, so " abc " matches a stored "abc".
            if (OldPSW.Trim() != Utilities.UserInfoHelper.Password)
            {
                Utilities.StockMessageBox.Show("原始密码不正确！");
                return;
            }
            // Compares against the repeat field, not NEwPSW. With old "a", new "b" and repeat "a",
            // this message appears instead of the mismatch message.
            if (OldPSW.Trim() == NEwPSWT.Trim())
            {
                Utilities.StockMessageBox.Show("新密码与初始密码一致！");
                return;
            }
            if (NEwPSW.Trim() != NEwPSWT.Trim())
            {
                Utilities.StockMessageBox.Show("新密码两次输入不一致！");
                return;
            }
            // The trimmed values that passed validation are what get sent.
            PswModel psw = new PswModel();
            psw.newPassword = NEwPSW.Trim();
            psw.oldPassword = OldPSW.Trim();
            ReqUpdatePswModel request = new ReqUpdatePswModel();
            request.code = 1007;
            request.data = psw;
            ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(request));

        }
        public bool LoginCanExecuteChanged()
        {
            return true;
        }
        #endregion

        public Action CloseAction { get; set; }
    }
}
