/*
 * Plain data types for in-app purchases. They cover a product definition passed to the purchase
 * manager, a subscription status record, and a minimal deal holding a transaction id and a pay
 * item. IAPProductInfo also has a parameterless constructor that keeps the field defaults.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using PELTARO;

namespace PELTARO {
    [Serializable]
    public class IAPProductInfo {
        public string sku;
        public string name;
        public string description;
        public double price;
        public string currencyCode = "CNY";
        public IAPProductType type;
        public Dictionary<string,object> moreinfos = new Dictionary<string, object>();
        /// <summary>
        /// Every field is overwritten, so a null _minfo replaces the empty moreinfos default with
        /// null, and _cCode replaces the "CNY" default.
        /// </summary>
        public IAPProductInfo(string _sku,string _name,string _des,double _price,string _cCode,IAPProductType _type,Dictionary<string,object> _minfo){
            this.sku = _sku;
            this.name = _name;
            this.description = _des;
            this.price = _price;
            this.currencyCode = _cCode;
            this.type = _type;
            this.moreinfos = _minfo;
        }

        public IAPProductInfo() {}
    }

    /// <summary>
    /// 用户查询订阅类型的购买状态信息
    /// </summary>
    [Serializable]
    public class IAPSubscriptionInfo {
        public string PayItem;
        public string TransactionID;
        public bool processed;
        public long subOriginalPurchaseDate;
        public long subPurchaseDate;
        public long subExpirationDate;
        public bool subIsTrialPeriod;
    }

    public class IAPDeal {
        public string TransactionID;
        public string PayItem;
    }
}
