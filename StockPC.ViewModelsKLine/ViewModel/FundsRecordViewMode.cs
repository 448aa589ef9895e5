/*
 * Wraps one FundsRecord entry for data binding: properties read and write the record's fields and
 * raise a notification named after the property when a setter changes a value. ChangeMoneyStr is
 * the only derived value, a signed two-decimal text built from the amount and its direction code.
 * It reads both fields, so the ChangeMoney and ChangeMoneyType setters both raise it. The before
 * and after pairs for margin, balance and allocate are stored independently, and nothing computes
 * one from another. All state lives in the wrapped record.
 */
using System;
using StockPC.Models;
using MicroMvvm;

namespace StockPC.ViewModelsKLine.ViewModel
{
    public class FundsRecordViewMode : ObservableObject
    {
        /// <summary>
        /// The field is public, so other code can change the record directly. Such writes bypass
        /// every notification in this class.
        /// </summary>
        public FundsRecord found;

        /// <summary>
        /// The record is not checked for null. With null, each property throws
        /// NullReferenceException when first used.
        /// </summary>
        public FundsRecordViewMode(FundsRecord foundModel)
        {
            found = foundModel;
        }

        #region 资金账户
        /// <summary>
        /// 变动金额
        /// </summary>
        public double ChangeMoney
        {
            get
            {
                return found.changeMoney;
            }
            set
            {
                if (found.changeMoney != value)
                {
                    found.changeMoney = value;
                    RaisePropertyChanged("ChangeMoney");
                    // ChangeMoneyStr has no setter, so it is re-announced here. Otherwise the
                    // signed text would keep showing the old amount.
                    RaisePropertyChanged("ChangeMoneyStr");
                }
            }
        }
        /// <summary>
        /// 变动方向
        /// </summary>
        public int ChangeMoneyType
        {
            get
            {
                return found.changeMoneyType;
            }
            set
            {
                if (found.changeMoneyType != value)
                {
                    found.changeMoneyType = value;
                    RaisePropertyChanged("ChangeMoneyType");
                    // The sign in ChangeMoneyStr depends on this code, so a direction change must
                    // refresh that text too.
                    RaisePropertyChanged("ChangeMoneyStr");
                }
            }
        }
        /// <summary>
        /// For example, a changeMoney of 150.456 gives "-150.46" when changeMoneyType is 0,
        /// "+150.46" when it is 1, and "150.46" for any other code. The prefix comes only from the
        /// type code, not from the amount's own sign. Rounding uses Math.Round's default to-even
        /// midpoint rule and current-culture formatting.
        /// </summary>
        public string ChangeMoneyStr
        {
            get
            {
                if (found.changeMoneyType == 0)
                {
                    return "-" + Math.Round(found.changeMoney,2);
                }
                else if (found.changeMoneyType == 1)
                { 
                    return "+" + Math.Round(found.changeMoney,2);
                }
                // Every code other than 0 and 1 reaches this line and gets no prefix.
                return  Math.Round(found.changeMoney,2).ToString();
            }
        }
        #endregion

        // 类型编码
        public int ChangeType
        {
            // The numeric code and ChangeName are separate fields. Setting one neither updates nor
            // notifies the other, so callers must keep them matched.
            get
            {
                return found.changeType;
            }
            set
            {
                if (found.changeType != value)
                {
                    found.changeType = value;
                    this.RaisePropertyChanged("ChangeType");
                }
            }
        }
        // 类型名称
        public string ChangeName
        {
            get
            {
                return found.changeName;
            }
            set
            {
                if (found.changeName != value)
                {
                    found.changeName = value;
                    this.RaisePropertyChanged("ChangeName");
                }
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime
        {
            // The time is kept as a string with no parsing or validation. Null and empty strings
            // count as different values.
            get
            {
                return found.createTime;
            }
            set
            {
                if (found.createTime != value)
                {

                    found.createTime = value;
                    RaisePropertyChanged("CreateTime");
                }
            }
        }
        #region 机构
        /// <summary>
        /// 机构Id
        /// </summary>
        public string InstitutionId
        {
            get
            {
                return found.institutionId;
            }
            set
            {
                if (found.institutionId != value)
                {

                    found.institutionId = value;
                    RaisePropertyChanged("InstitutionId");
                }
            }
        }
        /// <summary>
        /// 机构名称
        /// </summary>
        public string InstitutionName
        {
            get
            {
                return found.institutionName;
            }
            set
            {
                if (found.institutionName != value)
                {

                    found.institutionName = value;
                    RaisePropertyChanged("InstitutionName");
                }
            }
        }
        
        #endregion
        /// <summary>
        /// The remark passes through as free text. Only a change in contents, or a switch between
        /// null and a string, raises the notification.
        /// </summary>
        public string Remark
        {
            get
            {
                return found.remark;
            }
            set
            {
                if (found.remark != value)
                {

                    found.remark = value;
                    RaisePropertyChanged("Remark");
                }
            }
        }
        #region 用户
        /// <summary>
        /// 用户昵称
        /// </summary>
        public string NickName
        {
            get
            {
                return found.nickName;
            }
            set
            {
                if (found.nickName != value)
                {

                    found.nickName = value;
                    RaisePropertyChanged("NickName");
                }
            }
        }
        /// <summary>
        /// 用户Id
        /// </summary>
        public string UserId
        {
            get
            {
                return found.userId;
            }
            set
            {
                if (found.userId != value)
                {

                    found.userId = value;
                    RaisePropertyChanged("UserId");
                }
            }
        }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string UserName
        {
            get
            {
                return found.userName;
            }
            set
            {
                if (found.userName != value)
                {

                    found.userName = value;
                    RaisePropertyChanged("UserName");
                }
            }
        }
        #endregion

        #region 资金账户
        /// <summary>
        /// 操作前使用保证金
        /// </summary>
        public double BeforeMargin
        {
            // Each before and after pair is two unrelated fields. Nothing here checks that the
            // difference between them agrees with ChangeMoney or ChangeMoneyType.
            get
            {
                return found.beforeMargin;
            }
            set
            {
                if (found.beforeMargin != value)
                {

                    found.beforeMargin = value;
                    RaisePropertyChanged("BeforeMargin");
                }
            }
        }
        /// <summary>
        /// 操作后使用保证金
        /// </summary>
        public double AfterMargin
        {
            get
            {
                return found.afterMargin;
            }
            set
            {
                if (found.afterMargin != value)
                {

                    found.afterMargin = value;
                    RaisePropertyChanged("AfterMargin");
                }
            }
        }
        /// <summary>
        /// 操作前余额
        /// </summary>
        public double BeforeBalance
        {
            get
            {
                return found.beforeBalance;
            }
            set
            {
                if (found.beforeBalance != value)
                {

                    found.beforeBalance = value;
                    RaisePropertyChanged("BeforeBalance");
                }
            }
        }
        /// <summary>
        /// 操作后余额
        /// </summary>
        public double AfterBalance
        {
            get
            {
                return found.afterBalance;
            }
            set
            {
                if (found.afterBalance != value)
                {

                    found.afterBalance = value;
                    RaisePropertyChanged("AfterBalance");
                }
            }
        }
        /// <summary>
        /// 操作前信誉资金
        /// </summary>
        public double BeforeAllocate
        {
            // As with margin and balance, the before and after allocate values are shown exactly
            // as the record holds them.
            get
            {
                return found.beforeAllocate;
            }
            set
            {
                if (found.beforeAllocate != value)
                {

                    found.beforeAllocate = value;
                    RaisePropertyChanged("BeforeAllocate");
                }
            }
        }
        /// <summary>
        /// 操作后信誉资金
        /// </summary>
        public double AfterAllocate
        {
            get
            {
                return found.afterAllocate;
            }
            set
            {
                if (found.afterAllocate != value)
                {

                    found.afterAllocate = value;
                    RaisePropertyChanged("AfterAllocate");
                }
            }
        }
        /// <summary>
        /// 操作前信誉资金余额
        /// </summary>
        public double BeforeAllocateBalance
        {
            get
            {
                return found.beforeAllocateBalance;
            }
            set
            {
                if (found.beforeAllocateBalance != value)
                {

                    found.beforeAllocateBalance = value;
                    RaisePropertyChanged("BeforeAllocateBalance");
                }
            }
        }
        /// <summary>
        /// 操作后信誉资金余额
        /// </summary>
        public double AfterAllocateBalance
        {
            get
            {
                return found.afterAllocateBalance;
            }
            set
            {
                if (found.afterAllocateBalance != value)
                {

                    found.afterAllocateBalance = value;
                    RaisePropertyChanged("AfterAllocateBalance");
                }
            }
        }

       

        #endregion


       
    }
}
