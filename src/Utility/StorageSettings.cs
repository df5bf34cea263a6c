using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using VelvoLio.Model;
using VelvoLio.Model.SubModel;

namespace VelvoLio.Utility
{
    /// <summary>
    /// 一项保存在 IsolatedStorageSettings 中的设置
    /// </summary>
    public class StorageSetting<T>
    {
        private readonly string key;
        private readonly Func<T> defaultValue;

        public StorageSetting(string key, Func<T> defaultValue)
        {
            this.key = key;
            this.defaultValue = defaultValue;
        }

        /// <summary>
        /// 返回保存的实例本身（调用者会直接修改它），没有时存入默认值
        /// </summary>
        public T Value
        {
            get
            {
                var settings = IsolatedStorageSettings.ApplicationSettings;
                if (!settings.Contains(key))
                {
                    settings[key] = defaultValue();
                }
                return (T)settings[key];
            }
            set { IsolatedStorageSettings.ApplicationSettings[key] = value; }
        }

        /// <summary>
        /// 恢复默认值（清除缓存）
        /// </summary>
        public void ForceRefresh()
        {
            Value = defaultValue();
        }
    }

    /// <summary>
    /// 应用的全部设置与缓存
    /// </summary>
    public static class StorageSettings
    {
        public static StorageSetting<UserCacheModel> UserCache = new StorageSetting<UserCacheModel>("UserCache", () => new UserCacheModel());
        public static StorageSetting<string> LoginName = new StorageSetting<string>("LoginName", () => "");
        public static StorageSetting<int> SelectIndex = new StorageSetting<int>("SelectIndex", () => 0);
        //是否显示头像
        public static StorageSetting<bool> PhotoDisplay = new StorageSetting<bool>("PhotoDisplay", () => true);
        //是否显示贴子内图片
        public static StorageSetting<bool> ContentPicDisplay = new StorageSetting<bool>("ContentPicDisplay", () => true);
        //正文字号 0:大 1:中 2:小
        public static StorageSetting<int> ContentFontSize = new StorageSetting<int>("ContentFontSize", () => 1);
        //上传图片质量 0:高 1:中 2:低
        public static StorageSetting<int> UploadQuality = new StorageSetting<int>("UploadQuality", () => 1);
        //按UID缓存的喜欢的吧
        public static StorageSetting<Dictionary<string, ObservableCollection<ForumListModel>>> FavLikeBar = new StorageSetting<Dictionary<string, ObservableCollection<ForumListModel>>>("FavLikeBar", () => new Dictionary<string, ObservableCollection<ForumListModel>>());
        //按UID缓存的个人资料
        public static StorageSetting<Dictionary<string, PersonalDataModel>> MyProfile = new StorageSetting<Dictionary<string, PersonalDataModel>>("MyProfile", () => new Dictionary<string, PersonalDataModel>());
        public static StorageSetting<Dictionary<string, PersonalDataModel>> OtherPersonData = new StorageSetting<Dictionary<string, PersonalDataModel>>("OtherPersonData", () => new Dictionary<string, PersonalDataModel>());
        public static StorageSetting<ObservableCollection<ForumListModel>> MyBarListCache = new StorageSetting<ObservableCollection<ForumListModel>>("MyBarListCache", () => new ObservableCollection<ForumListModel>());
        public static StorageSetting<ObservableCollection<HotListModel>> Hot = new StorageSetting<ObservableCollection<HotListModel>>("Hot", () => new ObservableCollection<HotListModel>());
        public static StorageSetting<List<string>> bug = new StorageSetting<List<string>>("bug", () => new List<string>());
        //头像地址前缀
        public static StorageSetting<string> HeadImgUrl = new StorageSetting<string>("HeadImgUrl", () => "http://tb.himg.baidu.com/sys/portraitn/item/");
    }
}
