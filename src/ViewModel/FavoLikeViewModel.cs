/*
 * Runs most of the app's forum screens from one shared view model: a bar's thread list, a thread's
 * posts, the sub-replies of one floor, the user's bars, the hot list, the reply-me and @me lists,
 * and the actions of posting, replying, uploading a photo, liking, deleting and fetching a
 * captcha. Nearly every network method follows one path: check connectivity, build a list of
 * "key=value" strings, sign it with SignHelper.GetParaWithSign, POST it with
 * WebHelper.GetStreamByPost, read the JSON into a model, then branch on ErrorCode. On "0" the
 * method fills the bound collections and paging state. USER_NOT_LOGIN clears the cached BDUSS and
 * opens the login page, and other codes show the server's ErrorMsg. The relay commands navigate
 * first, reset state, then start a loader. State is shared across calls: CurrentForum, ThemeId,
 * Tbs, VCodeMD5, UploadInfo, the progress flags that also act as busy guards, and a single
 * tryTimes counter that governs the re-calls made after exceptions.
 */
using VelvoLio.Constans;
using VelvoLio.Model;
using VelvoLio.Model.SubModel;
using VelvoLio.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace VelvoLio.ViewModel
{
    public class FavoLikeViewModel : ViewModelBase
    {
        #region 私有字段
        /// <summary>
        /// 验证码图片URL
        /// </summary>
        private string vCodeUrl;
        /// <summary>
        /// Raises change notification so a bound image reloads whenever AddTheme, Reply or GetVCode
        /// stores a new captcha picture URL taken from a server response.
        /// </summary>
        public string VCodeUrl
        {
            get { return vCodeUrl; }
            set
            {
                vCodeUrl = value;
                RaisePropertyChanged("VCodeUrl");
            }
        }

        /// <summary>
        /// 验证码MD5
        /// </summary>
        private string vCodeMD5;
        /// <summary>
        /// Holds the captcha MD5 from the latest NEED_VCODE, VCODE_INPUT_ERROR or GetVCode
        /// response. AddTheme and Reply send it as vcode_md5 only when the caller passes a
        /// non-empty code; otherwise they send an empty value, even if a stale MD5 is still stored
        /// here.
        /// </summary>
        public string VCodeMD5
        {
            get { return vCodeMD5; }
            set
            {
                vCodeMD5 = value;
                RaisePropertyChanged("VCodeMD5");
            }
        }

        /// <summary>
        /// 当前吧
        /// </summary>
        private ForumModel currentForum;
        /// <summary>
        /// Created lazily as an empty model, so reads of Id and Name never hit null before the
        /// first load. GetThemePage and GetForumDetail replace the instance. The setter raises no
        /// change notification, so bindings to the property itself do not see a replacement.
        /// </summary>
        public ForumModel CurrentForum
        {
            get
            {
                return currentForum ?? (currentForum = new ForumModel());
            }
            set { currentForum = value; }
        }

        /// <summary>
        /// 当前翻页信息
        /// </summary>
        private PageModel currentPage;
        /// <summary>
        /// Paging state for the thread list. Its fields are strings ("1", "0"), and the Prev and
        /// Next commands parse CurrentPage with Convert.ToInt32. GetThemePage writes into this same
        /// instance on success rather than replacing it.
        /// </summary>
        public PageModel CurrentPage
        {
            get { return currentPage ?? (currentPage = new PageModel()); }
            set { currentPage = value; }
        }

        private PageModel currentForumDetailPage;//当前页码
        public PageModel CurrentForumDetailPage
        {
            // Starts with HasMore and HasPrev set to "0", so a detail page shows no paging until
            // GetForumDetail copies the server's values in.
            get { return currentForumDetailPage ?? (currentForumDetailPage = new PageModel() { HasMore = "0", HasPrev = "0" }); }
            set { currentForumDetailPage = value; }
        }


        private string tbs;
        /// <summary>
        /// Refreshed from the thread-list response on each successful GetThemePage. AddTheme,
        /// LikeBar, UnLikeBar and Ding send it as tbs, while Reply and DeleteForum send the TBS
        /// cached on the user instead.
        /// </summary>
        public string Tbs
        {
            get { return tbs; }
            set { tbs = value; }
        }

        /// <summary>
        /// 精品类型集合
        /// </summary>
        private ObservableCollection<GoodClassifyModel> goodClassifyList;
        /// <summary>
        /// Filled from the forum's GoodClassify array by GetThemePage and turned into filter
        /// choices by GetFilterList.
        /// </summary>
        public ObservableCollection<GoodClassifyModel> GoodClassifyList
        {
            get { return goodClassifyList ?? (goodClassifyList = new ObservableCollection<GoodClassifyModel>()); }
            set { goodClassifyList = value; }
        }

        /// <summary>
        /// 帖子列表
        /// </summary>
        private ObservableCollection<ThreadListModel> themeList;
        /// <summary>
        /// Cleared and refilled on every successful GetThemePage, so each load shows exactly one
        /// page of threads rather than appending.
        /// </summary>
        public ObservableCollection<ThreadListModel> ThemeList
        {
            get
            {
                return themeList ?? (themeList = new ObservableCollection<ThreadListModel>());
            }
            set { themeList = value; }
        }

        /// <summary>
        /// 当前TieID
        /// </summary>
        private string themeId;
        /// <summary>
        /// The thread id sent as kz or tid by GetForumDetail, GetFloor, Reply, Ding and GetVCode.
        /// It is set by the two detail-navigation commands and raises change notification.
        /// </summary>
        public string ThemeId
        {
            get { return themeId; }
            set
            {
                themeId = value;
                RaisePropertyChanged("ThemeId");
            }
        }

        private ObservableCollection<PostListModel> forumDetailList;//帖子内容列表
        /// <summary>
        /// Posts of the open thread. The Prev and Next commands and Reply's reload use the Id of
        /// the first or last entry as the pid anchor, so those calls index into it and expect at
        /// least one entry.
        /// </summary>
        public ObservableCollection<PostListModel> ForumDetailList
        {
            get { return forumDetailList ?? (forumDetailList = new ObservableCollection<PostListModel>()); }
            set { forumDetailList = value; }
        }

        private PostListModel replyForum;//回复对象
        /// <summary>
        /// GetFloor sends this post's Id as pid, so it should hold the post whose sub-replies are
        /// wanted before ToFloorPageCommand runs. When nothing has been assigned, a default
        /// instance is created and its Id is sent.
        /// </summary>
        public PostListModel ReplyForum
        {
            get { return replyForum ?? (replyForum = new PostListModel()); }
            set { replyForum = value; }
        }

        private ObservableCollection<PostListModel> subFloorList;//楼层列表
        /// <summary>
        /// Index 0 is the parent post (FloorDetail), added once per visit through IsFirst, and
        /// sub-replies follow it. This is why GetFloorMoreCommand and Reply subtract 1 from Count
        /// when comparing against page sizes and totals.
        /// </summary>
        public ObservableCollection<PostListModel> SubFloorList
        {
            get { return subFloorList ?? (subFloorList = new ObservableCollection<PostListModel>()); }
            set { subFloorList = value; }
        }

        private double progressVisible;//状态栏进度显示
        public double ProgressVisible
        {
            get { return progressVisible; }
            set
            {
                progressVisible = value;
                RaisePropertyChanged("ProgressVisible");
            }
        }

        private bool forumDetailProgress;//内容页加载进度
        /// <summary>
        /// Busy guard for GetForumDetail: a call that arrives while it is true returns at once, so
        /// rapid paging cannot start two detail loads together.
        /// </summary>
        public bool ForumDetailProgress
        {
            get { return forumDetailProgress; }
            set
            {
                forumDetailProgress = value;
                RaisePropertyChanged("ForumDetailProgress");
            }
        }

        private ObservableCollection<FilterModel> filterList;//筛选器
        /// <summary>
        /// Rebuilt by GetFilterList from two fixed choices plus the forum's good-thread classes.
        /// </summary>
        public ObservableCollection<FilterModel> FilterList
        {
            get { return filterList ?? (filterList = new ObservableCollection<FilterModel>()); }
            set { filterList = value; }
        }

        /// <summary>
        /// The default of ClassId "0" and IsGood "0" requests all threads. GetThemePage sends these
        /// two fields as cid and is_good, and both thread-page commands reset the filter to this
        /// same value before loading page 1.
        /// </summary>
        private FilterModel currentFilter = new FilterModel() { ClassId = "0", ClassName = "", IsGood = "0" };//当前正在被筛选的筛选器
        public FilterModel CurrentFilter
        {
            get { return currentFilter; }
            set { currentFilter = value; }
        }

        private bool themeProgress;//加载帖子进度
        /// <summary>
        /// Bound progress flag and also GetThemePage's busy guard. LikeBar and UnLikeBar set it
        /// too, so a thread-list load requested while a like request is in flight returns false
        /// without loading.
        /// </summary>
        public bool ThemeProgress
        {
            get { return themeProgress; }
            set
            {
                themeProgress = value;
                RaisePropertyChanged("ThemeProgress");
            }
        }




        #endregion

        #region 页面命令
        /// <summary>
        /// 跳转到具体的吧页面
        /// </summary>
        private RelayCommand<string> toThemePageCommand;
        /// <summary>
        /// Opens the thread-list page for the bar name passed as the parameter, then clears the
        /// lists, replaces CurrentPage with a fresh page-1 model, resets the filter, and starts
        /// loading page 1. Navigation is issued before the reset, and GetThemePage is not awaited,
        /// so the page appears first and fills in when the response arrives.
        /// </summary>
        public RelayCommand<string> ToThemePageCommand
        {
            get
            {
                return toThemePageCommand ?? (toThemePageCommand = new RelayCommand<string>(
                    BarName =>
                    {
                        // The name is URL-encoded so non-ASCII text or characters such as '&'
                        // survive the query string.
                        GlobalNavigationService.SafelyNavigateTo("/View/ThemePage.xaml?title=" + HttpUtility.UrlEncode(BarName));
                        ThemeList.Clear();
                        GoodClassifyList.Clear();
                        CurrentPage = new PageModel()
                        {
                            CurrentPage = "1",
                            HasMore = "0",
                            HasPrev = "0",
                            TotalPage = "1"
                        };
                        CurrentFilter = new FilterModel()
                        {
                            ClassId = "0",
                            ClassName = "",
                            IsGood = "0"
                        };
                        GetThemePage(BarName, "1");
                    }));
            }
        }

        /// <summary>
        /// 跳转到ThemePaged第三级页面Page,不希望页面跳转
        /// </summary>
        private RelayCommand<string> toThemePageInThemeCommand;
        /// <summary>
        /// Same reset as ToThemePageCommand but without navigating, for switching bars from inside
        /// the thread page. It mutates the existing CurrentPage instead of replacing it, so
        /// bindings to that PageModel instance keep working.
        /// </summary>
        public RelayCommand<string> ToThemePageInThemeCommand
        {
            get
            {
                return toThemePageInThemeCommand ?? (toThemePageInThemeCommand = new RelayCommand<string>(
                    BarName =>
                    {
                        ThemeList.Clear();
                        GoodClassifyList.Clear();
                        CurrentPage.TotalPage = "1";
                        CurrentPage.CurrentPage = "1";
                        CurrentPage.HasMore = "0";
                        CurrentPage.HasPrev = "0";
                        CurrentFilter = new FilterModel()
                        {
                            ClassId = "0",
                            ClassName = "",
                            IsGood = "0"
                        };
                        GetThemePage(BarName, "1");
                    }));
            }
        }

        /// <summary>
        /// 帖子列表上一页命令
        /// </summary>
        private RelayCommand getThemeListPrevCommand;

        /// <summary>
        /// Requests the page before the current one for CurrentForum.Name, the forum stored by the
        /// last successful GetThemePage. For example, CurrentPage "3" requests page "2". The active
        /// CurrentFilter still applies.
        /// </summary>
        public RelayCommand GetThemeListPrevCommand
        {
            get
            {
                return getThemeListPrevCommand ?? (getThemeListPrevCommand = new RelayCommand(
                    () =>
                    {
                        int currentPageIndex = Convert.ToInt32(CurrentPage.CurrentPage);
                        var PrePage = (currentPageIndex - 1).ToString();
                        GetThemePage(CurrentForum.Name, PrePage);
                    }));
            }
        }

        /// <summary>
        /// 帖子列表下一页命令
        /// </summary>
        private RelayCommand getThemeListNextCommand;

        /// <summary>
        /// For example, CurrentPage "3" requests page "4". The view decides when to offer this
        /// command; the command itself does not check HasMore.
        /// </summary>
        public RelayCommand GetThemeListNextCommand
        {
            get
            {
                return getThemeListNextCommand ?? (getThemeListNextCommand = new RelayCommand(
                    () =>
                    {
                        int currentPageIndex = Convert.ToInt32(CurrentPage.CurrentPage);
                        var NextPage = (currentPageIndex + 1).ToString();
                        GetThemePage(CurrentForum.Name, NextPage);
                    }));
            }
        }

        /// <summary>
        /// 帖子列表刷新
        /// </summary>
        private RelayCommand getThemeListRefreshCommand;

        /// <summary>
        /// Reloads page 1 of the current forum with the current filter. It does not clear ThemeList
        /// first, because a successful GetThemePage clears it anyway.
        /// </summary>
        public RelayCommand GetThemeListRefreshCommand
        {
            get
            {
                return getThemeListRefreshCommand ?? (getThemeListRefreshCommand = new RelayCommand(
                    () =>
                    {
                        GetThemePage(CurrentForum.Name, "1");
                    }));
            }
        }

        /// <summary>
        /// 帖子列表首页命令
        /// </summary>
        private RelayCommand getThemeListHomeCommand;

        /// <summary>
        /// Does the same request as the refresh command: page "1" of CurrentForum.Name.
        /// </summary>
        public RelayCommand GetThemeListHomeCommand
        {
            get
            {
                return getThemeListHomeCommand ?? (getThemeListHomeCommand = new RelayCommand(
                    () =>
                    {
                        GetThemePage(CurrentForum.Name, "1");
                    }));
            }
        }

        /// <summary>
        /// 帖子列表末页命令
        /// </summary>
        private RelayCommand getThemeListLastCommand;

        /// <summary>
        /// Passes TotalPage as it stands, the string copied from the last response, so it jumps to
        /// whatever the server reported as the final page.
        /// </summary>
        public RelayCommand GetThemeListLastCommand
        {
            get
            {
                return getThemeListLastCommand ?? (getThemeListLastCommand = new RelayCommand(
                    () =>
                    {
                        GetThemePage(CurrentForum.Name, CurrentPage.TotalPage);
                    }));
            }
        }


        private string replyNum;//回复总数
        /// <summary>
        /// Reset to "0" when a thread is opened, then set from Thread.ReplyNum on each successful
        /// GetForumDetail.
        /// </summary>
        public string ReplyNum
        {
            get { return replyNum; }
            set
            {
                replyNum = value;
                RaisePropertyChanged("ReplyNum");
            }
        }

        /// <summary>
        /// 帖子列表页跳转到帖子内容页(image模式)
        /// </summary>
        private RelayCommand<ThreadListModel> toForumDetailPageCommand;
        /// <summary>
        /// Opens the detail page titled with the thread's title, resets reply count, paging and
        /// posts, records the thread id in ThemeId, and loads the first posts. GetForumDetail is
        /// called with only the id, so pid, back, r, last and lz all take their default "0".
        /// </summary>
        public RelayCommand<ThreadListModel> ToForumDetailPageCommand
        {
            get
            {
                return toForumDetailPageCommand ?? (toForumDetailPageCommand = new RelayCommand<ThreadListModel>(
                    kz =>
                    {
                        GlobalNavigationService.SafelyNavigateTo("/View/ForumDetailPage.xaml?Title=" + HttpUtility.UrlEncode(kz.Title));
                        ReplyNum = "0";
                        CurrentForumDetailPage.HasMore = "0";
                        CurrentForumDetailPage.HasPrev = "0";
                        ForumDetailList.Clear();
                        //该tid有只看楼主的情况时，需保留
                        ThemeId = kz.Id;
                        GetForumDetail(kz.Id);
                    }));
            }
        }

        /// <summary>
        ///  热点推荐页跳转到帖子内容页(image模式)
        /// </summary>
        private RelayCommand<HotListModel> toHotForumDetailPageCommand;
        /// <summary>
        /// Same flow as ToForumDetailPageCommand for a hot-list item, using its FId as the thread
        /// id. It also resets the lz field to "0", so later Prev, Next and reply reloads request
        /// all posts.
        /// </summary>
        public RelayCommand<HotListModel> ToHotForumDetailPageCommand
        {
            get
            {
                return toHotForumDetailPageCommand ?? (toHotForumDetailPageCommand = new RelayCommand<HotListModel>(
                    kz =>
                    {
                        GlobalNavigationService.SafelyNavigateTo("/View/ForumDetailPage.xaml?Title=" + HttpUtility.UrlEncode(kz.Title));
                        ReplyNum = "0";
                        CurrentForumDetailPage.HasMore = "0";
                        CurrentForumDetailPage.HasPrev = "0";
                        ForumDetailList.Clear();
                        //该tid有只看楼主的情况时，需保留
                        ThemeId = kz.FId;
                        lz = "0";
                        GetForumDetail(kz.FId);
                    }));
            }
        }

        /// <summary>
        /// 帖子内容页上一页命令
        /// </summary>
        private RelayCommand getForumDetailPrevPageCommand;
        /// <summary>
        /// Asks for the posts before the first one shown: pid is the first post's Id and back is
        /// "1". The current lz field is passed so the posts-by-starter mode is kept while paging.
        /// </summary>
        public RelayCommand GetForumDetailPrevPageCommand
        {
            get
            {
                return getForumDetailPrevPageCommand ?? (getForumDetailPrevPageCommand = new RelayCommand(

                   () =>
                   {
                       GetForumDetail(ThemeId, ForumDetailList[0].Id, "1", "0", "0", lz);
                   }
                    ));
            }
        }

        /// <summary>
        /// 帖子内容页下一页命令
        /// </summary>
        private RelayCommand getForumDetailNextPageCommand;

        /// <summary>
        /// Asks for the posts after the last one shown, anchored on the last post's Id with back
        /// "0". GetForumDetail appends them unless its 60-item rule clears the list first.
        /// </summary>
        public RelayCommand GetForumDetailNextPageCommand
        {
            get
            {
                return getForumDetailNextPageCommand ?? (getForumDetailNextPageCommand = new RelayCommand(
                    () =>
                    {
                        GetForumDetail(ThemeId, ForumDetailList[ForumDetailList.Count - 1].Id, "0", "0", "0", lz);
                    }));
            }
        }

        /// <summary>
        /// Holds "0" or "1". The paging commands and Reply's reload pass it as GetForumDetail's lz
        /// argument, and the two mode commands set it.
        /// </summary>
        private string lz = "0";//是否只看楼主
        /// <summary>
        /// Remembers the lz of the last successful GetForumDetail. When the next call's lz differs,
        /// GetForumDetail clears ForumDetailList instead of appending, so posts from the two modes
        /// never mix.
        /// </summary>
        private string differentLZ = "0";//只看楼主和全部切换时辨别
        /// <summary>
        /// One counter shared by every network method here. On an exception a method starts a
        /// re-call, then increments the counter. A failure seen while it is 5 or more resets it to
        /// 0 and shows a failure toast. Success paths leave it unchanged, and failures from
        /// different methods add to the same count.
        /// </summary>
        private int tryTimes;//请求失败重试次数

        /// <summary>
        /// 查看楼主命令
        /// </summary>                                      
        private RelayCommand getForumDetailForLZPageCommand;

        /// <summary>
        /// Switches to lz "1" and reloads from pid "0". Because the new lz differs from
        /// differentLZ, GetForumDetail clears the list before adding the filtered posts.
        /// </summary>
        public RelayCommand GetForumDetailForLZPageCommand
        {
            get
            {
                return getForumDetailForLZPageCommand ?? (getForumDetailForLZPageCommand = new RelayCommand(
                    () =>
                    {
                        lz = "1";
                        GetForumDetail(ThemeId, "0", "0", "0", "0", lz);
                    }));
            }
        }

        /// <summary>
        ///所有页面命令
        /// </summary>
        private RelayCommand getForumDetailForAllPageCommand;

        /// <summary>
        /// Switches back to lz "0" and reloads the thread from the start. The mode change clears
        /// the list in GetForumDetail.
        /// </summary>
        public RelayCommand GetForumDetailForAllPageCommand
        {
            get
            {
                return getForumDetailForAllPageCommand ?? (getForumDetailForAllPageCommand = new RelayCommand(
                    () =>
                    {
                        lz = "0";
                        GetForumDetail(ThemeId);
                    }));
            }
        }
        #endregion

        #region  "我喜欢的吧"页面
        private ObservableCollection<ForumListModel> favoLikeBarList;//我喜欢的吧列表
        /// <summary>
        /// Only forums whose IsLike is "1", with "级" appended to LevelId, rebuilt by
        /// GetFavoLikeBar.
        /// </summary>
        public ObservableCollection<ForumListModel> FavoLikeBarList
        {
            get { return favoLikeBarList ?? (favoLikeBarList = new ObservableCollection<ForumListModel>()); }
            set { favoLikeBarList = value; }
        }

        private ObservableCollection<ForumListModel> myBarList;//我的吧列表
        /// <summary>
        /// Every forum from the same GetFavoLikeBar response, liked or not.
        /// </summary>
        public ObservableCollection<ForumListModel> MyBarList
        {
            get { return myBarList ?? (myBarList = new ObservableCollection<ForumListModel>()); }
            set { myBarList = value; }
        }


        /// <summary>
        /// 跳转到"我喜欢的吧"页面和"我的吧"页面命令
        /// </summary>
        private RelayCommand toMyBarPageCmd;
        /// <summary>
        /// Navigates to the bars page and loads page 1 only when MyBarList is empty, so a list
        /// filled earlier is reused across visits. LikeBar, UnLikeBar, DeleteForum and BarSug
        /// refresh it by calling GetFavoLikeBar.
        /// </summary>
        public RelayCommand ToMyBarPageCmd
        {
            get
            {
                return toMyBarPageCmd ?? (toMyBarPageCmd = new RelayCommand(
                    () =>
                    {
                        GlobalNavigationService.SafylyToMyBarPagePage();
                        if (MyBarList.Count <= 0)//如果有读取数据则关闭
                        {
                            GetFavoLikeBar("1");
                        }
                    }));
            }
        }

        private bool favoLikeBarProgress;//加载"我喜欢的吧"进度
        /// <summary>
        /// Bound progress flag and GetFavoLikeBar's busy guard. While it is true, further calls
        /// return false without requesting.
        /// </summary>
        public bool FavoLikeBarProgress
        {
            get { return favoLikeBarProgress; }
            set
            {
                favoLikeBarProgress = value;
                RaisePropertyChanged("FavoLikeBarProgress");
            }
        }

        private bool myBarProgress;//加载“我的吧”进度
        /// <summary>
        /// Set and cleared together with FavoLikeBarProgress, because one request fills both lists.
        /// </summary>
        public bool MyBarProgress
        {
            get { return myBarProgress; }
            set
            {
                myBarProgress = value;
                RaisePropertyChanged("MyBarProgress");
            }
        }
        #endregion

        #region 热点推荐页

        private bool hotProgress;//加载热点推荐进度
        /// <summary>
        /// Bound progress flag and GetHot's busy guard; BarSug also clears it.
        /// </summary>
        public bool HotProgress
        {
            get { return hotProgress; }
            set
            {
                hotProgress = value;
                RaisePropertyChanged("HotProgress");
            }
        }

        /// <summary>
        /// 热点推荐列表
        /// </summary>
        private ObservableCollection<HotListModel> hotList;
        /// <summary>
        /// Mirrors the last successful GetHot response; the same items are also written to
        /// StorageSettings.Hot.
        /// </summary>
        public ObservableCollection<HotListModel> HotList
        {
            get { return hotList ?? (hotList = new ObservableCollection<HotListModel>()); }
            set { hotList = value; }
        }
        #endregion


        #region 回复楼主页面
        /// <summary>
        /// Set true for the duration of each GetFloor request. Only GetFloorMoreCommand checks it,
        /// so that scrolling cannot queue a second page while one is loading. GetFloor itself does
        /// not check it.
        /// </summary>
        Boolean isGetFloorBusy = false;//是否正在请求楼层数据

        /// <summary>
        /// 被选择的列表项
        /// </summary>
        private PostListModel floorDetail;
        /// <summary>
        /// Replaced by a new instance on each ToFloorPageCommand. GetFloor then copies the parent
        /// post's fields into this same object after every successful load. Since that object is
        /// also SubFloorList[0], the header row reflects the latest response.
        /// </summary>
        public PostListModel FloorDetail
        {
            get { return floorDetail ?? (floorDetail = new PostListModel()); }
            set { floorDetail = value; }
        }

        private bool floorProgress;//楼层加载进度
        public bool FloorProgress
        {
            get { return floorProgress; }
            set
            {
                floorProgress = value;
                RaisePropertyChanged("FloorProgress");
            }
        }

        private PageModel floorPage;//楼层page信息
        /// <summary>
        /// Replaced by the server's Page on each successful GetFloor. CurrentPage, PageSize and
        /// TotalCount are strings that GetFloorMoreCommand and Reply parse with Convert.ToInt32.
        /// </summary>
        public PageModel FloorPage
        {
            get { return floorPage ?? (floorPage = new PageModel()); }
            set
            {
                floorPage = value;
            }
        }

        /// <summary>
        /// 跳转到楼层
        /// </summary>
        private RelayCommand toFloorPageCommand;

        /// <summary>
        /// Opens the floor page and prepares a fresh visit. IsFirst is set to true before GetFloor
        /// runs so that its response inserts the parent post as row 0, the old rows are cleared,
        /// and page 1 is requested with size 0.
        /// </summary>
        public RelayCommand ToFloorPageCommand
        {
            get
            {
                return toFloorPageCommand ?? (toFloorPageCommand = new RelayCommand(
                    () =>
                    {
                        GlobalNavigationService.SafelyNavigateTo("/View/FloorPage.xaml");
                        IsFirst = true;
                        SubFloorList.Clear();
                        FloorDetail = new PostListModel();
                        GetFloor(ThemeId);
                    }));
            }
        }

        /// <summary>
        /// 楼层中显示更多楼
        /// </summary>
        private RelayCommand getFloorMoreCommand;

        /// <summary>
        /// Loads the next page of sub-replies when the list end is reached. It returns early when
        /// nothing is loaded yet, when a request is pending, or when all replies are shown.
        /// Example: TotalCount "25" with 21 rows (header plus 20) gives 25 &lt;= 20, which is
        /// false, so the next page is requested; at 26 rows, 25 &lt;= 25 stops further requests.
        /// </summary>
        public RelayCommand GetFloorMoreCommand
        {
            get
            {
                return getFloorMoreCommand ?? (getFloorMoreCommand = new RelayCommand(
                    () =>
                    {
                        //排除页面加载之初（刚刚toFloorPage命令中赋值的floordetail）
                        if (SubFloorList.Count <= 0)
                        {
                            return;
                        }

                        //排除先前的http请求未获得响应时
                        if (isGetFloorBusy)
                        {
                            return;
                        }

                        //已显示的楼层数（不计首行的本楼）>= 总楼层数 时无action
                        if (Convert.ToInt32(FloorPage.TotalCount) <= SubFloorList.Count - 1)
                        {
                            return;
                        }

                        // Passes size 0, so every row of the next page is appended.
                        GetFloor(ThemeId, (Convert.ToInt32(FloorPage.CurrentPage) + 1).ToString(),0);
                    }));//new RelayCommand
            }
        }
        #endregion

        #region 回复页面
        /// <summary>
        /// When true, the next successful GetFloor inserts FloorDetail as the first row and then
        /// clears the flag, so the header is added once per visit.
        /// </summary>
        bool IsFirst = true;//楼层页面参数工具

        /// <summary>
        /// 回复状态
        /// </summary>
        Boolean IsReplyBusy = false;//是否正在回复标志

        /// <summary>
        /// 上传状态
        /// </summary>
        private bool uploadProgress;
        /// <summary>
        /// Set through the UI dispatcher throughout the upload path, because the request and
        /// response callbacks run on background threads.
        /// </summary>
        public bool UploadProgress
        {
            get { return uploadProgress; }
            set
            {
                uploadProgress = value;
                RaisePropertyChanged("UploadProgress");
            }
        }

        /// <summary>
        /// 发贴状态
        /// </summary>
        private bool publishProgress;
        /// <summary>
        /// Cleared by AddTheme and Reply on every outcome, including offline and exception paths,
        /// and by StopReply.
        /// </summary>
        public bool PublishProgress
        {
            get { return publishProgress; }
            set
            {
                publishProgress = value;
                RaisePropertyChanged("PublishProgress");
            }
        }

        /// <summary>
        /// 标记图片是贴子图片还是addtheme图片
        /// </summary>
        bool IsFromTheme = true;//true表明addthemePage发送图片请求，false表示Reply发送图片请求  

        /// <summary>
        /// Kept between UploadPhoto and the request-stream callback, which rewinds it to position 0
        /// and copies it into the request body.
        /// </summary>
        Stream photoStream;//资源暂存
        string photoName; //其他参数名，string格式
        /// <summary>
        /// Starts a multipart POST of a photo. It returns right after BeginGetRequestStream.
        /// HanlderphotoSendRequest then writes the body and begins the response, and
        /// HandlephotoSendFinaResponse stores the result in UploadInfo for AddTheme or Reply to
        /// append as a picture marker. IsTheme decides which success message is sent at the end.
        /// The boundary in the header is "--------" plus random, so it matches what the callback
        /// writes.
        /// </summary>
        public void UploadPhoto(Stream stream, bool IsTheme)
        {
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return;
            }

            IsFromTheme = IsTheme;

            Deployment.Current.Dispatcher.BeginInvoke(delegate { UploadProgress = true; });

            //stream 内容为Jpeg压缩成的临时图片
            photoStream = stream;

            //构造HttpWebRequest对象

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(RequestURL.UploadPhoto);
            request.Method = "POST";
            //设置request的ContentType
            request.ContentType = "multipart/form-data; boundary=--------" + random;

            //开始异步请求
            request.BeginGetRequestStream(new AsyncCallback(HanlderphotoSendRequest), request);
        }

        //构造随机数
        string random = System.DateTime.Now.Ticks.ToString();
        /// <summary>
        /// Writes the multipart body. Each text part is a delimiter line ("--" plus the boundary),
        /// a Content-Disposition header, a blank line, the value and CRLF. Five such parts come
        /// first, then the file part, the photo bytes and the closing delimiter. Any exception,
        /// including a failed network or a missing stream, clears UploadProgress and sends false on
        /// "UploadSuccess".
        /// </summary>
        private void HanlderphotoSendRequest(IAsyncResult asyncResult)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)asyncResult.AsyncState;

                //获取请求的流
                Stream requestStream = request.EndGetRequestStream(asyncResult);

                // Must equal the boundary in ContentType. Example: with random "123", the header
                // says boundary=--------123, each part starts with "----------123", and the body
                // ends with "----------123--".
                string boundarysp = "--------" + random;

                //发送通用参数
                StringBuilder tcUid = new StringBuilder();
                tcUid.Append("--" + boundarysp);
                tcUid.Append("\r\n");
                tcUid.Append("Content-Disposition: form-data; name=\"BDUSS\"");
                tcUid.Append("\r\n");
                tcUid.Append("\r\n");
                tcUid.Append(StorageSettings.UserCache.Value.BDUSS);
                tcUid.Append("\r\n");

                // Encoded as UTF-8 so non-ASCII text in any value is written byte-for-byte as the
                // server reads it.
                byte[] tcsUid = Encoding.UTF8.GetBytes(tcUid.ToString());

                requestStream.Write(tcsUid, 0, tcsUid.Length);

                StringBuilder tcClientType = new StringBuilder();
                tcClientType.Append("--" + boundarysp);
                tcClientType.Append("\r\n");
                tcClientType.Append("Content-Disposition: form-data; name=\"_client_type\"");
                tcClientType.Append("\r\n");
                tcClientType.Append("\r\n");
                tcClientType.Append("1");
                tcClientType.Append("\r\n");

                byte[] tcsClientType = Encoding.UTF8.GetBytes(tcClientType.ToString());

                requestStream.Write(tcsClientType, 0, tcsClientType.Length);

                StringBuilder tcClientID = new StringBuilder();
                tcClientID.Append("--" + boundarysp);
                tcClientID.Append("\r\n");
                tcClientID.Append("Content-Disposition: form-data; name=\"_phone_imei\"");
                tcClientID.Append("\r\n");
                tcClientID.Append("\r\n");
                tcClientID.Append(DeviceInfo.GetIMEI());
                tcClientID.Append("\r\n");

                byte[] tcsClientID = Encoding.UTF8.GetBytes(tcClientID.ToString());

                requestStream.Write(tcsClientID, 0, tcsClientID.Length);

                StringBuilder tcClientVersion = new StringBuilder();
                tcClientVersion.Append("--" + boundarysp);
                tcClientVersion.Append("\r\n");
                tcClientVersion.Append("Content-Disposition: form-data; name=\"_client_version\"");
                tcClientVersion.Append("\r\n");
                tcClientVersion.Append("\r\n");
                tcClientVersion.Append("wp1.0beta"); // set client version
                tcClientVersion.Append("\r\n");

                byte[] tcsClientVersion = Encoding.UTF8.GetBytes(tcClientVersion.ToString());

                requestStream.Write(tcsClientVersion, 0, tcsClientVersion.Length);

                StringBuilder tcNetType = new StringBuilder();
                tcNetType.Append("--" + boundarysp);
                tcNetType.Append("\r\n");
                tcNetType.Append("Content-Disposition: form-data; name=\"_net_type\"");
                tcNetType.Append("\r\n");
                tcNetType.Append("\r\n");
                tcNetType.Append(DeviceInfo.GetNetType());
                tcNetType.Append("\r\n");

                byte[] tcsNetType = Encoding.UTF8.GetBytes(tcNetType.ToString());

                requestStream.Write(tcsNetType, 0, tcsNetType.Length);

                // 写入photo图片的名称和Content-Type
                StringBuilder tcForFile = new StringBuilder();
                tcForFile.Append("--" + boundarysp);
                tcForFile.Append("\r\n");
                tcForFile.Append("Content-Disposition: form-data; name=\"pic\";filename=\"file\"");
                tcForFile.Append("\r\n");
                tcForFile.Append("\r\n");

                byte[] tcForFileBoud = Encoding.UTF8.GetBytes(tcForFile.ToString());

                //后面再写文件流
                requestStream.Write(tcForFileBoud, 0, tcForFileBoud.Length);

                //写入文件流的InputStream
                byte[] tcbuffer = new byte[Math.Min(4096, (int)photoStream.Length)];

                // Rewinding makes the whole photo go out even when earlier code left the position
                // at the end. The buffer is at most 4096 bytes: a 10,000-byte photo is written in
                // chunks of 4096, 4096 and 1808. A 0-byte stream gives a zero-length buffer, so
                // Read returns 0 at once and the file part is empty.
                photoStream.Position = 0L;

                int readCount;
                while ((readCount = photoStream.Read(tcbuffer, 0, tcbuffer.Length)) != 0)
                {
                    requestStream.Write(tcbuffer, 0, readCount);
                }

                //写入最后的结束边界符
                byte[] endsp = Encoding.UTF8.GetBytes("\r\n--" + boundarysp + "--\r\n");
                // The leading CRLF ends the file data, and the trailing "--" after the boundary
                // marks the end of the multipart body.
                requestStream.Write(endsp, 0, endsp.Length);

                // The request stream must be closed before BeginGetResponse, or the request body
                // is not complete when the response is requested.
                requestStream.Close();

                //开始异步响应
                request.BeginGetResponse(new AsyncCallback(HandlephotoSendFinaResponse), request);
            }
            catch (Exception exp)
            {
                Deployment.Current.Dispatcher.BeginInvoke(delegate { UploadProgress = false; GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(false, "UploadSuccess"); });
            }
        }

        /// <summary>
        /// Reads the upload reply as UploadModel and clears UploadProgress. On ErrorCode "0" it
        /// stores Info and sends true on "ThemeUploadSuccess" or "ForumUploadSuccess", chosen by
        /// the IsFromTheme value that UploadPhoto recorded. A non-zero code sends no message. An
        /// exception, including a null model, sends false on "UploadSuccess".
        /// </summary>
        public void HandlephotoSendFinaResponse(IAsyncResult asyResult)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)asyResult.AsyncState;

                //获取相应
                HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(asyResult);

                //声明输入流
                Stream responseStream = response.GetResponseStream();

                UploadModel uploadModel = DataContractJSONSerializationHelper.Deserialize(responseStream, typeof(UploadModel)) as UploadModel;
                response.Close();

                Deployment.Current.Dispatcher.BeginInvoke(delegate { UploadProgress = false; });

                if (uploadModel.ErrorCode == "0")
                {
                    // Stored from this background thread and read later, on the next AddTheme or
                    // Reply, to build the picture marker.
                    UploadInfo = uploadModel.Info;
                    if (IsFromTheme)
                    {
                        Deployment.Current.Dispatcher.BeginInvoke(delegate { GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(true, "ThemeUploadSuccess"); });
                    }
                    else
                    {
                        Deployment.Current.Dispatcher.BeginInvoke(delegate { GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(true, "ForumUploadSuccess"); });
                    }
                }
            }
            catch (Exception exp)
            {
                Deployment.Current.Dispatcher.BeginInvoke(delegate { UploadProgress = false; GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(false, "UploadSuccess"); });
            }
        }

        private InfoModel uploadInfo;//需要的上传图片的信息
        /// <summary>
        /// PicId, Width and Height become the marker " #(pic,PicId,Width,Height)" that AddTheme and
        /// Reply append to content. Lazily created empty, so an empty PicId means no picture is
        /// attached.
        /// </summary>
        public InfoModel UploadInfo
        {
            get { return uploadInfo ?? (uploadInfo = new InfoModel()); }
            set { uploadInfo = value; }
        }
        #endregion

        #region 发贴页面 & 楼层回复页面
        /// <summary>
        /// 发帖
        /// </summary>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="vcode"></param>
        public async void AddTheme(string title, string content, string anonymous, string vcode)
        {
            // Posts a new thread to CurrentForum. It builds the signed parameters from title,
            // content, anonymous and the captcha values, then branches on the reply. Success
            // toasts and leaves the add page. A captcha request stores the picture and MD5 and
            // signals the view. A lost login sends the user to the login page. Network or parse
            // failures re-call the method with the text as typed.
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return;
            }
            string typedContent = content;//重试时用原文，图片只附加一次
            if (!string.IsNullOrEmpty(UploadInfo.PicId))
            {
                // Example: content "hi" with PicId "p1", Width "400" and Height "300" becomes "hi
                // #(pic,p1,400,300)".
                content = content + " #(pic," + UploadInfo.PicId + "," + UploadInfo.Width + "," + UploadInfo.Height + ")";
            }
            PublishProgress = true;
            // para holds the values as sent: content and title are URL-encoded, while kw, fid, tbs
            // and the captcha values go in as they stand.
            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            para.Add("anonymous=" + anonymous);
            para.Add("content=" + HttpUtility.UrlEncode(content));
            para.Add("fid=" + CurrentForum.Id);
            para.Add("kw=" + CurrentForum.Name);
            para.Add(Parameters.NetType);
            para.Add("tbs=" + Tbs);
            para.Add("title=" + HttpUtility.UrlEncode(title));
            para.Add("vcode=" + vcode);
            // Example: when the view resubmits with vcode "ab12", VCodeMD5 from the latest captcha
            // response is sent with it. A first attempt with an empty vcode sends an empty
            // vcode_md5 even if an older MD5 is stored.
            string vCodeMD5 = "";
            if (!string.IsNullOrEmpty(vcode))
            {
                vCodeMD5 = VCodeMD5;
            }
            para.Add("vcode_md5=" + vCodeMD5);
            List<string> orderarray = new List<string>();
            orderarray.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            orderarray.Add(Parameters.ClientID);
            orderarray.Add(Parameters.ClientType);
            orderarray.Add(Parameters.ClientVersion);
            orderarray.Add(Parameters.IMEI);
            orderarray.Add("anonymous=" + anonymous);
            // orderarray repeats the para entries in the same order, but with content, title and
            // kw left unencoded. Both lists go to GetParaWithSign. Any new key must be added at
            // the matching position in both lists, or the two will disagree.
            orderarray.Add("content=" + content);
            orderarray.Add("fid=" + CurrentForum.Id);
            orderarray.Add("kw=" + CurrentForum.Name);
            orderarray.Add(Parameters.NetType);
            orderarray.Add("tbs=" + Tbs);
            orderarray.Add("title=" + title);
            orderarray.Add("vcode=" + vcode);
            orderarray.Add("vcode_md5=" + vCodeMD5);
            // Both lists go to the two-list form of GetParaWithSign, which builds the final POST
            // string.
            string PostStr = SignHelper.GetParaWithSign(para, orderarray);
            try
            {
                // Exceptions thrown while waiting for the network land in the outer catch, which
                // triggers the re-call logic.
                Stream stream = await WebHelper.GetStreamByPost(RequestURL.AddTheme, PostStr.ToByteArrayByUTF8Format());
                try
                {
                    // The reply is first read as AddThemeModel. If that read or a member access on
                    // the result throws, the inner catch reads the same stream again as
                    // AddThemeInfoArrayModel and runs a parallel set of branches.
                    AddThemeModel addThemeModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(AddThemeModel)) as AddThemeModel;
                    PublishProgress = false;
                    if (addThemeModel.ErrorCode == "0")
                    {
                        Utilities.ShowToastPrompt("", "发帖成功!");
                        // Navigates back only while the add-thread page is still the current page,
                        // so a late success does not pop an unrelated page.
                        if (App.CurrentPage == "AddThemePage")
                        {
                            GlobalNavigationService.SafelyBack();
                        }
                    }
                    else if (addThemeModel.ErrorCode == CapiErrno.POST_REPEAT)
                    {
                        MessageBox.Show("重复发帖");
                    }
                    else if (addThemeModel.ErrorCode == CapiErrno.NEED_VCODE)
                    {
                        // Stores the captcha picture and MD5, then sends "AddThemeNeedVCode" so
                        // the view can ask for the code. The view's next AddTheme call passes the
                        // typed code, which makes the stored MD5 go out with it.
                        VCodeUrl = addThemeModel.Info.VCodePicUrl;
                        VCodeMD5 = addThemeModel.Info.VCodeMD5;
                        Messenger.Default.Send<bool>(true, "AddThemeNeedVCode");
                    }
                    else if (addThemeModel.ErrorCode == CapiErrno.VCODE_INPUT_ERROR)
                    {
                        // Refreshes the captcha exactly as the NEED_VCODE branch does, and also
                        // shows the server's message before asking for a new code.
                        VCodeUrl = addThemeModel.Info.VCodePicUrl;
                        VCodeMD5 = addThemeModel.Info.VCodeMD5;
                        MessageBox.Show(addThemeModel.ErrorMsg);

                        Messenger.Default.Send<bool>(true, "AddThemeNeedVCode");

                    }
                    else if (addThemeModel.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                    {
                        // Clearing BDUSS makes every later request go out without the old session
                        // value until the user logs in again; the same handling appears in every
                        // method here.
                        MessageBox.Show("用户未登录或登录已过期");
                        StorageSettings.UserCache.Value.BDUSS = "";
                        GlobalNavigationService.SafylyToLogRegPage();
                    }
                    else if (!String.IsNullOrEmpty(addThemeModel.ErrorMsg))
                    {
                        MessageBox.Show(addThemeModel.ErrorMsg);
                    }
                }
                catch (Exception)
                {
                    // Fallback reading of the reply. On success it toasts and always navigates
                    // back, without the current-page check used above. Both captcha codes fall
                    // into an empty branch, so no captcha is shown on this path.
                    AddThemeInfoArrayModel addThemeInfoArrayModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(AddThemeInfoArrayModel)) as AddThemeInfoArrayModel;
                    PublishProgress = false;
                    if (addThemeInfoArrayModel.ErrorCode == "0")
                    {
                        Utilities.ShowToastPrompt("", "发帖成功!");
                        GlobalNavigationService.SafelyBack();
                    }
                    else if (addThemeInfoArrayModel.ErrorCode == CapiErrno.POST_REPEAT)
                    {
                        MessageBox.Show("重复发帖");
                    }
                    else if (addThemeInfoArrayModel.ErrorCode == CapiErrno.NEED_VCODE || addThemeInfoArrayModel.ErrorCode == CapiErrno.VCODE_INPUT_ERROR)
                    {
                    }
                    else if (addThemeInfoArrayModel.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                    {
                        MessageBox.Show("用户未登录或登录已过期");
                        StorageSettings.UserCache.Value.BDUSS = "";
                        GlobalNavigationService.SafylyToLogRegPage();
                    }
                    else if (!String.IsNullOrEmpty(addThemeInfoArrayModel.ErrorMsg))
                    {
                        MessageBox.Show(addThemeInfoArrayModel.ErrorMsg);
                    }
                }
            }
            catch (Exception exp)
            {
                // Re-call logic. A failure seen while tryTimes is 0 calls AddTheme again and then
                // raises the count to 1. The call runs until its first await before the increment.
                // A failure seen at 5 shows the toast and resets to 0, so one request is followed
                // by at most five more when no other method touches the counter.
                PublishProgress = false;
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", "发帖失败，请重试!");
                    return;
                }

                // Passes typedContent, the text before the marker was added, so the re-call
                // appends the picture marker exactly once.
                AddTheme(title, typedContent, anonymous, vcode);
                tryTimes++;
            }
        }

        /// <summary>
        /// 带图片发贴
        /// </summary>
        /// <param name="title"></param>
        public async void AddThemeWithPic(Stream stream, string title, string content)
        {
        }

        /// <summary>
        /// 获取私信
        /// </summary>
        public async void GetMsg()
        {
            // Sends only the common signed parameters and reads the reply as AddThemeModel. On an
            // exception the message, plus the tag "GetMsg", is added to StorageSettings.bug.Value
            // and shown, and no re-call is made.
            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            para.Add(Parameters.NetType);
            string PostStr = SignHelper.GetParaWithSign(para);
            try
            {
                Stream stream = await WebHelper.GetStreamByPost(RequestURL.GetMsg, PostStr.ToByteArrayByUTF8Format());

                AddThemeModel addThemeModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(AddThemeModel)) as AddThemeModel;

                if (addThemeModel.ErrorCode == "0")
                {
                }
                else if (addThemeModel.ErrorCode == CapiErrno.POST_REPEAT)
                {
                }

            }
            catch (Exception exp)
            {
                string error = exp.Message + "\n" + "GetMsg";
                StorageSettings.bug.Value.Add(error);
                MessageBox.Show(error);
            }
        }

        /// <summary>
        /// 回复
        /// </summary>
        /// <param name="content"></param>
        /// <param name="vCode"></param>
        /// <param name="floorNum"></param>
        /// <param name="quoteId"></param>
        /// <param name="anonymous">0:实名 1：匿名</param>
        public async void Reply(string content, string vCode, string floorNum = "", string quoteId = "", string anonymous = "0")
        {
            // Posts a reply to ThemeId. An empty floorNum means a reply to the thread, and a
            // non-empty one means a reply inside a floor; that choice picks the reload path and
            // the captcha message token. IsReplyBusy blocks a second reply while one is in flight.
            // The cached user TBS is sent instead of Tbs.
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                // The offline path also clears the busy flags, so a view that set them before
                // calling is not left stuck.
                IsReplyBusy = false;
                PublishProgress = false;
                return;
            }

            //Prevent repeat reply
            if (IsReplyBusy)
            {
                return;
            }
            else
            {
                // The flags are set before the first await, so a second tap during the request
                // returns at the busy check above.
                IsReplyBusy = true;
                PublishProgress = true;
                FloorProgress = true;
            }

            string typedContent = content;//重试时用原文，图片只附加一次
            if (!string.IsNullOrEmpty(UploadInfo.PicId))
            {
                content = content + " #(pic," + UploadInfo.PicId + "," + UploadInfo.Width + "," + UploadInfo.Height + ")";
            }

            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            // As in AddTheme, only content is URL-encoded in para; the other values go in as they
            // stand.
            para.Add("content=" + HttpUtility.UrlEncode(content));
            para.Add("fid=" + CurrentForum.Id);
            para.Add("floor_num=" + floorNum);
            para.Add("kw=" + CurrentForum.Name);
            para.Add(Parameters.NetType);
            para.Add("quote_id=" + quoteId);
            para.Add("tbs=" + StorageSettings.UserCache.Value.TBS);
            para.Add("tid=" + ThemeId);
            para.Add("vcode=" + vCode);
            string vCodeMD5 = "";
            if (!string.IsNullOrEmpty(vCode))
            {
                vCodeMD5 = VCodeMD5;
            }
            para.Add("vcode_md5=" + vCodeMD5);
            List<string> orderarray = new List<string>();
            orderarray.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            orderarray.Add(Parameters.ClientID);
            orderarray.Add(Parameters.ClientType);
            orderarray.Add(Parameters.ClientVersion);
            orderarray.Add(Parameters.IMEI);
            orderarray.Add("content=" + content);
            orderarray.Add("fid=" + CurrentForum.Id);
            orderarray.Add("floor_num=" + floorNum);
            orderarray.Add("kw=" + CurrentForum.Name);
            orderarray.Add(Parameters.NetType);
            orderarray.Add("quote_id=" + quoteId);
            orderarray.Add("tbs=" + StorageSettings.UserCache.Value.TBS);
            orderarray.Add("tid=" + ThemeId);
            orderarray.Add("vcode=" + vCode);
            orderarray.Add("vcode_md5=" + vCodeMD5);
            // Both lists go to the two-list form of GetParaWithSign, in the same key order.
            string PostStr = SignHelper.GetParaWithSign(para, orderarray);
            try
            {
                //增加vCodeMD5参数

                Stream stream = await WebHelper.GetStreamByPost(RequestURL.Reply, PostStr.ToByteArrayByUTF8Format());

                try
                {
                    AddThemeModel addThemeModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(AddThemeModel)) as AddThemeModel;

                    // All three flags are cleared before the branches, so every server answer,
                    // error or success, lets the user reply again.
                    FloorProgress = false;
                    PublishProgress = false;
                    IsReplyBusy = false;

                    if (addThemeModel.ErrorCode == "0")
                    {
                        Utilities.ShowToastPrompt("", "回复成功");
                        // The one-second pause comes before navigating and reloading; it is awaited,
                        // so the calling thread is not held.
                        await Task.Delay(1000);
                        // For a thread reply it goes back to the post list and fetches the posts
                        // after the last one shown (pid is the last Id, back is "0"), keeping the
                        // current lz mode. This indexes the last entry of ForumDetailList.
                        if (String.IsNullOrEmpty(floorNum))
                        {
                            GlobalNavigationService.SafelyBack();
                            GetForumDetail(ThemeId, ForumDetailList[ForumDetailList.Count - 1].Id, "0", "0", "0", lz);
                        }
                        else
                        {
                            // A floor reply lands on the next page when the current page is full.
                            // Example: page "2", PageSize "10" and 21 rows (header plus 20) give
                            // 20 == 20, so page 3 is fetched with size 0. With 18 rows, 17 % 10 =
                            // 7, so page 2 is fetched again and only entries from index 7 on are
                            // appended.
                            if (Convert.ToInt32(FloorPage.CurrentPage) * Convert.ToInt32(FloorPage.PageSize) == SubFloorList.Count - 1)
                            {
                                GetFloor(ThemeId, (Convert.ToInt32(FloorPage.CurrentPage) + 1).ToString());
                            }
                            else
                            {
                                GetFloor(ThemeId, Convert.ToInt32(FloorPage.CurrentPage).ToString(), (SubFloorList.Count - 1) % Convert.ToInt32(FloorPage.PageSize));
                            }
                            // Sent after the reload has started; it does not wait for the reload
                            // to finish.
                            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(true, "FloorReplySuccess");
                        }
                    }
                    else if (addThemeModel.ErrorCode == CapiErrno.POST_REPEAT)
                    {
                        MessageBox.Show("重复发帖");
                    }
                    else if (addThemeModel.ErrorCode == CapiErrno.NEED_VCODE)
                    {
                        // The stored MD5 has to go back with the user's code. The message token
                        // tells the thread-reply view from the floor-reply view.
                        VCodeUrl = addThemeModel.Info.VCodePicUrl;
                        //需传回前台用于提交
                        VCodeMD5 = addThemeModel.Info.VCodeMD5;

                        if (String.IsNullOrEmpty(floorNum))
                        {
                            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(true, "ReplyNeedVCode");
                        }
                        else
                        {
                            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(true, "FloorNeedVCode");
                        }
                    }
                    else if (addThemeModel.ErrorCode == CapiErrno.VCODE_INPUT_ERROR)
                    {
                        // Same captcha refresh as NEED_VCODE, after showing the server's error
                        // text.
                        VCodeUrl = addThemeModel.Info.VCodePicUrl;
                        //需传回前台用于提交
                        VCodeMD5 = addThemeModel.Info.VCodeMD5;

                        MessageBox.Show(addThemeModel.ErrorMsg);

                        if (String.IsNullOrEmpty(floorNum))
                        {
                            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(true, "ReplyNeedVCode");
                        }
                        else
                        {
                            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(true, "FloorNeedVCode");
                        }
                    }
                    else if (addThemeModel.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                    {
                        MessageBox.Show("用户未登录或登录已过期");
                        StorageSettings.UserCache.Value.BDUSS = "";
                        GlobalNavigationService.SafylyToLogRegPage();
                    }
                    else if (!String.IsNullOrEmpty(addThemeModel.ErrorMsg))
                    {
                        MessageBox.Show(addThemeModel.ErrorMsg);
                    }
                }
                catch (Exception)
                {
                    // Fallback reading of the reply as AddThemeInfoArrayModel, with the same
                    // reload rules as above. Both captcha codes fall into an empty branch here.
                    AddThemeInfoArrayModel addThemeInfoArrayModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(AddThemeInfoArrayModel)) as AddThemeInfoArrayModel;

                    FloorProgress = false;
                    PublishProgress = false;
                    IsReplyBusy = false;

                    if (addThemeInfoArrayModel.ErrorCode == "0")
                    {
                        Utilities.ShowToastPrompt("", "回复成功");
                        // This branch pauses with Thread.Sleep, which holds the current thread for
                        // one second, while the branch above awaits Task.Delay.
                        Thread.Sleep(1000);
                        if (String.IsNullOrEmpty(floorNum))
                        {
                            GlobalNavigationService.SafelyBack();
                            GetForumDetail(ThemeId, ForumDetailList[ForumDetailList.Count - 1].Id, "0", "0", "0", lz);
                        }
                        else
                        {
                            if (Convert.ToInt32(FloorPage.CurrentPage) * Convert.ToInt32(FloorPage.PageSize) == SubFloorList.Count - 1)
                            {
                                GetFloor(ThemeId, (Convert.ToInt32(FloorPage.CurrentPage) + 1).ToString());
                            }
                            else
                            {
                                GetFloor(ThemeId, Convert.ToInt32(FloorPage.CurrentPage).ToString(), (SubFloorList.Count - 1) % Convert.ToInt32(FloorPage.PageSize));
                            }
                            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(true, "FloorReplySuccess");
                        }
                    }
                    else if (addThemeInfoArrayModel.ErrorCode == CapiErrno.POST_REPEAT)
                    {
                        MessageBox.Show("重复发帖");
                    }
                    else if (addThemeInfoArrayModel.ErrorCode == CapiErrno.NEED_VCODE || addThemeInfoArrayModel.ErrorCode == CapiErrno.VCODE_INPUT_ERROR)
                    {
                    }
                    else if (addThemeInfoArrayModel.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                    {
                        MessageBox.Show("用户未登录或登录已过期");
                        StorageSettings.UserCache.Value.BDUSS = "";
                        GlobalNavigationService.SafylyToLogRegPage();
                    }
                    else if (!String.IsNullOrEmpty(addThemeInfoArrayModel.ErrorMsg))
                    {
                        MessageBox.Show(addThemeInfoArrayModel.ErrorMsg);
                    }
                }
            }
            catch (Exception exp)
            {
                // Flags are cleared first so the re-call below passes the busy check. The re-call
                // uses typedContent, so the picture marker is added once, and shares the tryTimes
                // rule described for AddTheme.
                PublishProgress = false;
                FloorProgress = false;
                IsReplyBusy = false;
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", "回复失败，请重试!");
                    return;
                }
                Reply(typedContent, vCode, floorNum, quoteId, anonymous);
                tryTimes++;
            }
        }

        /// <summary>
        /// 在回复页面点击返回键，回复状态报错
        /// </summary>
        public void StopReply()
        {
            // Resets the three flags so that leaving the reply page does not leave IsReplyBusy
            // true and block later replies. A request already sent still finishes and runs its
            // branches.
            FloorProgress = false;
            PublishProgress = false;
            IsReplyBusy = false;
        }
        #endregion

        #region 帖子列表页面============================

        #region 喜欢页面操作
        /// <summary>
        /// 喜欢贴吧
        /// </summary>
        public async void LikeBar()
        {
            // Likes CurrentForum. On success it sets IsLike to "1", sends true on "IsLikeBar",
            // toasts, and reloads the bar lists so the new favourite appears. ThemeProgress stays
            // true for the length of the request.
            ThemeProgress = true;
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                ThemeProgress = false;
                return;
            }
            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            para.Add("fid=" + CurrentForum.Id);
            para.Add("kw=" + CurrentForum.Name);
            para.Add(Parameters.NetType);
            para.Add("tbs=" + Tbs);
            string PostStr = SignHelper.GetParaWithSign(para);
            try
            {
                Stream stream = await WebHelper.GetStreamByPost(RequestURL.Like, PostStr.ToByteArrayByUTF8Format());

                LikeModel likeModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(LikeModel)) as LikeModel;
                ThemeProgress = false;
                if (likeModel.ErrorCode == "0")
                {
                    CurrentForum.IsLike = "1";
                    Messenger.Default.Send<bool>(true, "IsLikeBar");
                    Utilities.ShowToastPrompt("", "喜欢该吧成功");
                    GetFavoLikeBar("1");
                }
                else if (likeModel.ErrorCode == CapiErrno.USER_HAS_LIKE_FORUM)
                {
                    MessageBox.Show(likeModel.ErrorMsg);
                }
                else if (likeModel.ErrorCode == CapiErrno.POST_REPEAT)
                {
                }
                else if (likeModel.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!String.IsNullOrEmpty(likeModel.ErrorMsg))
                {
                    MessageBox.Show(likeModel.ErrorMsg);
                }
            }
            catch (Exception exp)
            {
                ThemeProgress = false;
                // Shares tryTimes with every other method; the fifth counted failure resets it and
                // shows the toast.
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", "操作失败，请重试!");
                    return;
                }
                LikeBar();
                tryTimes++;
            }
        }

        /// <summary>
        /// 取消喜欢贴吧
        /// </summary>
        public async void UnLikeBar()
        {
            // Mirror of LikeBar for un-liking. Success sets IsLike to "0", sends false on
            // "IsLikeBar" and reloads the bar lists.
            ThemeProgress = true;
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                ThemeProgress = false;
                return;
            }
            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            para.Add("fid=" + CurrentForum.Id);
            para.Add("kw=" + CurrentForum.Name);
            para.Add(Parameters.NetType);
            para.Add("tbs=" + Tbs);
            string PostStr = SignHelper.GetParaWithSign(para);

            try
            {
                Stream stream = await WebHelper.GetStreamByPost(RequestURL.UnLike, PostStr.ToByteArrayByUTF8Format());

                LikeModel likeModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(LikeModel)) as LikeModel;
                ThemeProgress = false;
                if (likeModel.ErrorCode == "0")
                {
                    CurrentForum.IsLike = "0";
                    Messenger.Default.Send<bool>(false, "IsLikeBar");
                    Utilities.ShowToastPrompt("", "取消喜欢该吧成功");
                    GetFavoLikeBar("1");
                }
                else if (likeModel.ErrorCode == CapiErrno.USER_HASNOT_LIKE_FORUM)
                {
                    MessageBox.Show(likeModel.ErrorMsg);
                }
                else if (likeModel.ErrorCode == CapiErrno.POST_REPEAT)
                {
                }
                else if (likeModel.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!String.IsNullOrEmpty(likeModel.ErrorMsg))
                {
                    MessageBox.Show(likeModel.ErrorMsg);
                }
            }
            catch (Exception exp)
            {
                ThemeProgress = false;
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", "操作失败，请重试!");
                    return;
                }
                UnLikeBar();
                tryTimes++;
            }
        }


        #endregion

        #region 点赞相关接口操作

        /// <summary>
        /// 冒泡语句
        /// </summary>
        public async void Ding()
        {
            // Sends a ding for ThemeId in CurrentForum. Both success and HAS_COMMENTED send true
            // on "IsDing", so the view shows the done state either way; the second also shows the
            // server's message. Exceptions are added to the bug list and shown, with no re-call.
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return;
            }

            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            para.Add("fid=" + CurrentForum.Id);
            para.Add("kw=" + CurrentForum.Name);
            para.Add(Parameters.NetType);
            para.Add("tbs=" + Tbs);
            para.Add("tid=" + ThemeId);
            string PostStr = SignHelper.GetParaWithSign(para);

            try
            {
                Stream stream = await WebHelper.GetStreamByPost(RequestURL.Ding, PostStr.ToByteArrayByUTF8Format());
                LikeModel likeModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(LikeModel)) as LikeModel;
                if (likeModel.ErrorCode == "0")
                {
                    Messenger.Default.Send<bool>(true, "IsDing");
                }
                else if (likeModel.ErrorCode == CapiErrno.HAS_COMMENTED)
                {
                    MessageBox.Show(likeModel.ErrorMsg);
                    Messenger.Default.Send<bool>(true, "IsDing");
                }
                else if (likeModel.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!String.IsNullOrEmpty(likeModel.ErrorMsg))
                {
                    MessageBox.Show(likeModel.ErrorMsg);
                }
            }
            catch (Exception exp)
            {
                string error = exp.Message + "\n" + "Ding";
                StorageSettings.bug.Value.Add(error);
                MessageBox.Show(error);
            }
        }
        #endregion
        #endregion

        #region 页面对象操作方法
        #region ******“我喜欢的吧”页面******

        /// <summary>
        /// 获取“我喜欢的吧”
        /// </summary>
        public async Task<bool> GetFavoLikeBar(string pn = "1")
        {
            // The returned bool is true when the work ended: offline, any server answer, or the
            // final failure. It is false when the call was skipped because a load was running, or
            // when a re-call was started. Both bar lists depend on this one request.
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return true;
            }

            if (FavoLikeBarProgress)
            {
                return false;
            }
            else
            {
                this.FavoLikeBarProgress = true;
                this.MyBarProgress = true;
            }

            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            para.Add(Parameters.NetType);
            para.Add("pn=" + pn);

            string PostStr = SignHelper.GetParaWithSign(para);

            try
            {
                Stream stream = await WebHelper.GetStreamByPost(RequestURL.FavoLikeBar, PostStr.ToByteArrayByUTF8Format());
                FavoLikeModel favoLikeModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(FavoLikeModel)) as FavoLikeModel;

                FavoLikeBarProgress = false;
                this.MyBarProgress = false;
                if (favoLikeModel.ErrorCode == "0")
                {
                    // Sends true on "NoMyBar" when the server returned no forums at all.
                    Messenger.Default.Send<bool>((favoLikeModel.ForumList.Length <= 0), "NoMyBar");

                    // Both lists and both caches are emptied and rebuilt rather than merged. The
                    // favourites cache is keyed by the current user's UID, so other users' cached
                    // entries stay untouched.
                    FavoLikeBarList.Clear();
                    MyBarList.Clear();
                    StorageSettings.FavLikeBar.Value[StorageSettings.UserCache.Value.UID] = new ObservableCollection<ForumListModel>();
                    StorageSettings.MyBarListCache.Value = new ObservableCollection<ForumListModel>();

                    foreach (var item in favoLikeModel.ForumList)
                    {
                        // Items go into both lists as the same instances, so the level suffix also
                        // shows in MyBarList. Example: LevelId "7" becomes "7级".
                        if (item.IsLike == "1")
                        {
                            item.LevelId = item.LevelId + "级";
                            FavoLikeBarList.Add(item);
                            StorageSettings.FavLikeBar.Value[StorageSettings.UserCache.Value.UID].Add(item);
                        }
                        MyBarList.Add(item);
                        StorageSettings.MyBarListCache.Value.Add(item);
                    }

                    // Sends true on "NoBar" when no forum in the response has IsLike "1", even if
                    // MyBarList has entries.
                    Messenger.Default.Send<bool>((FavoLikeBarList.Count <= 0), "NoBar");
                }
                else if (favoLikeModel.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!String.IsNullOrEmpty(favoLikeModel.ErrorMsg))
                {
                    MessageBox.Show(favoLikeModel.ErrorMsg);
                }
                return true;
            }
            catch (Exception exp)
            {
                this.FavoLikeBarProgress = false;
                this.MyBarProgress = false;
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", "加载贴吧失败，请重试!");
                    return true;
                }
                // The re-call is not awaited, so this returns false while that call is still
                // running.
                GetFavoLikeBar(pn);
                tryTimes++;
                return false;
            }
        }
        #endregion

        #region 进度筛选器模块

        /// <summary>
        /// 显示列表构造函数
        /// </summary>
        public void GetFilterList()
        {
            // Rebuilds the filter choices from GoodClassifyList, which GetThemePage fills, so it
            // should run after a thread page has loaded. Example: classes with ClassId "0" and "5"
            // yield three choices: all threads (0, IsGood 0), the good area (0, IsGood 1) and
            // class 5 (IsGood 1). The server's own ClassId "0" entry is skipped because the fixed
            // good-area choice already covers it.
            FilterList.Clear();
            FilterList.Add(new FilterModel() { ClassId = "0", ClassName = "全部", IsGood = "0" });
            FilterList.Add(new FilterModel() { ClassId = "0", ClassName = "精品区", IsGood = "1" });
            foreach (var item in GoodClassifyList.Where(item => item.ClassId != "0"))
            {
                FilterList.Add(new FilterModel() { ClassId = item.ClassId, ClassName = item.ClassName, IsGood = "1" });
            }
        }
        #endregion

        #region ******“贴子列表”页面******
        /// <summary>
        /// 改变帖子列表展现页面构造函数
        /// </summary>
        public async Task<bool> GetThemePage(string barName, string pn = "1")
        {
            // Loads one page of threads for barName using CurrentFilter. The return value follows
            // the GetFavoLikeBar rule: true when finished, false when skipped as busy or handed to
            // a re-call. The guard reads the themeProgress field directly.
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return true;
            }

            if (themeProgress)
            {
                return false;
            }
            else
            {
                ThemeProgress = true;
            }

            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            para.Add("cid=" + CurrentFilter.ClassId);
            para.Add("is_good=" + CurrentFilter.IsGood);
            // kw is URL-encoded in para and raw in orderarray, the same split AddTheme uses for
            // content and title.
            para.Add("kw=" + HttpUtility.UrlEncode(barName));
            para.Add(Parameters.NetType);
            para.Add("pn=" + pn);

            List<string> orderarray = new List<string>();
            orderarray.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            orderarray.Add(Parameters.ClientID);
            orderarray.Add(Parameters.ClientType);
            orderarray.Add(Parameters.ClientVersion);
            orderarray.Add(Parameters.IMEI);
            orderarray.Add("cid=" + CurrentFilter.ClassId);
            orderarray.Add("is_good=" + CurrentFilter.IsGood);
            orderarray.Add("kw=" + barName);
            orderarray.Add(Parameters.NetType);
            orderarray.Add("pn=" + pn);

            string PostStr = SignHelper.GetParaWithSign(para, orderarray);

            try
            {
                Stream stream = await WebHelper.GetStreamByPost(RequestURL.ThemePage, PostStr.ToByteArrayByUTF8Format());

                ThemePageModel themePageModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(ThemePageModel)) as ThemePageModel;

                ThemeProgress = false;
                // CurrentForum is reset to an empty model before the error code is checked, so
                // after any non-zero answer it keeps an empty Id and Name until the next
                // successful load.
                CurrentForum = new ForumModel();
                if (themePageModel.ErrorCode == "0")
                {
                    ThemeList.Clear();
                    GoodClassifyList.Clear();
                    // Example of the empty-list messages: ClassId "0" with IsGood "1" sends
                    // "NoTheme2", IsGood "0" sends "NoTheme3", and a specific class with IsGood
                    // "1" sends "NoTheme1". A non-empty page sends false on "NoTheme1".
                    if (themePageModel.ThreadList.Length <= 0)
                    {
                        if (CurrentFilter.ClassId == "0" && CurrentFilter.IsGood == "1")
                        {
                            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(true, "NoTheme2");
                        }
                        else if (CurrentFilter.IsGood == "0")
                        {
                            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(true, "NoTheme3");
                        }
                        else
                        {
                            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(true, "NoTheme1");
                        }
                    }
                    else
                    {
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(false, "NoTheme1");
                    }

                    foreach (var item in themePageModel.ThreadList)
                    {
                        string time = "";
                        // LastTimeInt is overwritten with a display string: a time from today
                        // becomes "HH:mm", such as "14:05", and any other day becomes "MM-dd". A
                        // loaded item cannot be converted a second time.
                        DateTime TempTime = ConvertDateTime.GetNoralTime(item.LastTimeInt);//若是表征置顶用的数据，则处理无效
                        if (TempTime.Date == DateTime.Now.Date)//若最新回复时间是今天，则显示hh:mm
                        {
                            time = TempTime.ToString("HH:mm");
                        }
                        else
                        {
                            time = TempTime.ToString("MM-dd");
                        }
                        item.LastTimeInt = time;
                        ThemeList.Add(item);
                    } foreach (var item in themePageModel.Forum.GoodClassify)
                    {
                        GoodClassifyList.Add(item);
                    }
                    //增加全局保存
                    CurrentForum = themePageModel.Forum;
                    // Kept for the like, unlike, ding and add-thread requests made while this
                    // forum is open.
                    Tbs = themePageModel.Anti.Tbs;
                    // Written into the existing CurrentPage instance. "ThemeHasPre" is sent before
                    // TotalPage is updated, so a handler that reads TotalPage still sees the
                    // previous value.
                    CurrentPage.CurrentPage = themePageModel.Page.CurrentPage;
                    CurrentPage.HasMore = themePageModel.Page.HasMore;
                    CurrentPage.HasPrev = themePageModel.Page.HasPrev;
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>((CurrentPage.HasPrev == "1"), "ThemeHasPre");
                    CurrentPage.TotalPage = themePageModel.Page.TotalPage;

                    // Only "0" and "1" send a message; any other IsLike value leaves the view's
                    // like state unchanged.
                    switch (themePageModel.Forum.IsLike)
                    {
                        case "0":
                            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(false, "IsLikeBar");
                            break;

                        case "1":
                            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(true, "IsLikeBar");
                            break;
                    }
                }

                else if (themePageModel.ErrorCode == CapiErrno.FORUM_NOT_EXIST)
                {
                    // A forum that does not exist sends true on "NoTheme" and leaves the lists
                    // untouched.
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(true, "NoTheme");
                }
                //暂时先这样判断（报错码为30时，该贴吧不支持此操作）
                else if (themePageModel.ErrorCode == "30")
                {
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(true, "NoSupport");

                }
                else if (themePageModel.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!String.IsNullOrEmpty(themePageModel.ErrorMsg))
                {
                    MessageBox.Show(themePageModel.ErrorMsg);
                }
                return true;
            }
            catch (Exception exp)
            {
                // Same re-call rule as the other loaders; the toast names barName.
                ThemeProgress = false;
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", "加载" + barName + "失败，请重新加载!");
                    return true;
                }
                GetThemePage(barName, pn);
                tryTimes++;
                return false;
            }
        }
        #endregion

        #region ******“内容页面”页面******
        /// <summary>
        /// 显示帖子内容构造函数
        /// </summary>
        /// <param name="kz"></param>
        public async void GetForumDetail(string kz, string pid = "0", string back = "0", string r = "0", string last = "0", string lz = "0")
        {
            // Loads posts for thread kz. pid anchors the page, and back picks the direction
            // relative to it. Inside this method lz is the parameter, which hides the field of the
            // same name, so callers must pass the field explicitly to keep the mode.
            // ForumDetailProgress makes overlapping calls return without loading.
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return;
            }

            if (ForumDetailProgress)
            {
                return;
            }
            else
            {
                ForumDetailProgress = true;
            }

            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            para.Add("back=" + back);
            para.Add("kz=" + kz);
            para.Add("last=" + last);
            para.Add("lz=" + lz);
            para.Add(Parameters.NetType);
            para.Add("pid=" + pid);
            para.Add("r=" + r);

            // Uses the single-list form of GetParaWithSign; none of these values is URL-encoded.
            string PostStr = SignHelper.GetParaWithSign(para);
            //可变参数：back（是否带page请求）,lz(只看楼主)

            try
            {
                Stream stream = await WebHelper.GetStreamByPost(RequestURL.ForumDetail, PostStr.ToByteArrayByUTF8Format());
                ForumDetailModel forumDetailModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(ForumDetailModel)) as ForumDetailModel;

                ForumDetailProgress = false;
                if (forumDetailModel.ErrorCode == "0")
                {
                    ReplyNum = forumDetailModel.Thread.ReplyNum;
                    CurrentForum = forumDetailModel.Forum;
                    // Example: with the same mode, 30 posts shown and 30 received, the new ones
                    // are appended to make 60. The next page finds 60 >= 60 and clears the list
                    // first. A response of 60 or more posts also clears, and a mode switch always
                    // clears.
                    if (differentLZ == lz)
                    {
                        if (ForumDetailList.Count >= 60
                            || forumDetailModel.PostList.Length >= 60)
                        {
                            ForumDetailList.Clear();
                        }

                    }
                    else
                    {
                        ForumDetailList.Clear();
                    }
                    //用于辨别只看楼主和全部间的切换，须在上一步中读取其他人的回复
                    differentLZ = lz;

                    foreach (var item in forumDetailModel.PostList)
                    {
                        // Time becomes "MM-dd HH:mm", and the portrait id is turned into a full
                        // URL by prefixing a fixed image path; GetFloor and the mention lists use
                        // Parameters.PhotoUrl instead.
                        item.Time = ConvertDateTime.GetNoralTime(item.Time).ToString("MM-dd HH:mm");
                        item.Author.Portrait = "http://tb.himg.baidu.com/sys/portraitn/item/" + item.Author.Portrait;
                        ForumDetailList.Add(item);
                    }
                    CurrentForumDetailPage.HasMore = forumDetailModel.Page.HasMore;
                    CurrentForumDetailPage.HasPrev = forumDetailModel.Page.HasPrev;
                    // "ForumDetailTop" is sent on every successful load, and "OnlyLZ" carries true
                    // when lz is "0".
                    Messenger.Default.Send<bool>((CurrentForumDetailPage.HasPrev == "1"), "ForumHasPre");
                    Messenger.Default.Send<bool>(true, "ForumDetailTop");
                    Messenger.Default.Send<bool>(lz == "0", "OnlyLZ");
                }
                else if (forumDetailModel.ErrorCode == CapiErrno.THREAD_NOT_EXIST)
                {
                    // A missing thread shows the server's message when one is given, then
                    // navigates back.
                    if (!String.IsNullOrEmpty(forumDetailModel.ErrorMsg))
                    {
                        MessageBox.Show(forumDetailModel.ErrorMsg);//该贴可能被删除，返回前一页
                    }
                    GlobalNavigationService.SafelyBack();
                }
                else if (forumDetailModel.ErrorCode == "27")
                {
                    // Code "27" shows its message as a toast and stays on the page.
                    if (!String.IsNullOrEmpty(forumDetailModel.ErrorMsg))
                    {
                        Utilities.ShowToastPrompt("", forumDetailModel.ErrorMsg);
                    }
                }
                else if (forumDetailModel.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!String.IsNullOrEmpty(forumDetailModel.ErrorMsg))
                {
                    MessageBox.Show(forumDetailModel.ErrorMsg);
                }
            }
            catch (Exception exp)
            {
                // The re-call repeats the exact arguments, including the anchor and mode.
                ForumDetailProgress = false;
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", "内容页加载失败，请重新加载!");
                    return;
                }
                GetForumDetail(kz, pid, back, r, last, lz);
                tryTimes++;
            }
        }
        #endregion

        #region ******“楼层浏览”页面******
        /// <summary>
        /// 显示楼层构造函数
        /// pn:显示页码
        /// size:已显示的条数，大于0时只添加该条之后的楼层
        /// </summary>
        /// <param name="kz"></param>
        /// <param name="pn"></param>
        /// <param name="size"></param>
        public async void GetFloor(string kz, string pn = "1", int size = 0)
        {
            // Loads one page of sub-replies under ReplyForum's post in thread kz. size is the
            // number of entries from this page already shown; when it is above 0, only the rows
            // after them are appended. There is no busy check at entry, because callers such as
            // GetFloorMoreCommand check isGetFloorBusy themselves.
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return;
            }

            isGetFloorBusy = true;
            FloorProgress = true;

            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            para.Add("kz=" + kz);
            para.Add(Parameters.NetType);
            para.Add("pid=" + ReplyForum.Id);
            para.Add("pn=" + pn);

            string PostStr = SignHelper.GetParaWithSign(para);

            try
            {
                Stream stream = await WebHelper.GetStreamByPost(RequestURL.Floor, PostStr.ToByteArrayByUTF8Format());
                SubFloorModel subFloorModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(SubFloorModel)) as SubFloorModel;

                isGetFloorBusy = false;
                FloorProgress = false;

                if (subFloorModel.ErrorCode == "0")
                {
                    // The parent post's time is reformatted as "yy-MM-dd HH:mm" and its portrait
                    // is prefixed with Parameters.PhotoUrl before the fields are copied into
                    // FloorDetail. SubPostNumber is set to the count of sub-replies in this
                    // response.
                    FloorPage = subFloorModel.Page;
                    subFloorModel.Post.Time = ConvertDateTime.GetNoralTime(subFloorModel.Post.Time).ToString("yy-MM-dd HH:mm");
                    subFloorModel.Post.Author.Portrait = Parameters.PhotoUrl + subFloorModel.Post.Author.Portrait;
                    FloorDetail.Author = subFloorModel.Post.Author;
                    FloorDetail.Content = subFloorModel.Post.Content;
                    FloorDetail.Floor = subFloorModel.Post.Floor;
                    FloorDetail.SubPostNumber = subFloorModel.SubPostList.Length.ToString();
                    FloorDetail.Time = subFloorModel.Post.Time;

                    // Adds the header once per visit; later pages update it in place through
                    // FloorDetail.
                    if (IsFirst)
                    {
                        SubFloorList.Add(FloorDetail);
                        IsFirst = false;
                    }

                    // Example: size 7 and a response of 10 rows append indices 7 to 9, which is
                    // three rows. When the response has 7 rows or fewer, nothing is added. Only
                    // appended rows have their time reformatted.
                    if (size > 0)
                    {
                        if (subFloorModel.SubPostList.Length > size)
                        {
                            for (int j = size; j < subFloorModel.SubPostList.Length; j++)
                            {
                                subFloorModel.SubPostList[j].Time = ConvertDateTime.GetNoralTime(subFloorModel.SubPostList[j].Time).ToString("yy-MM-dd HH:mm");
                                SubFloorList.Add(subFloorModel.SubPostList[j]);
                            }
                        }
                    }
                    else
                    {
                        // With size 0, every row is reformatted and appended after what is already
                        // shown.
                        foreach (var item in subFloorModel.SubPostList)
                        {
                            item.Time = ConvertDateTime.GetNoralTime(item.Time).ToString("yy-MM-dd HH:mm");
                            SubFloorList.Add(item);
                        }
                    }

                }
                else if (subFloorModel.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!String.IsNullOrEmpty(subFloorModel.ErrorMsg))
                {
                    MessageBox.Show(subFloorModel.ErrorMsg);
                }
            }
            catch (Exception exp)
            {
                isGetFloorBusy = false;
                FloorProgress = false;
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", "楼层加载失败，请重新加载!");
                    return;
                }
                // The retry passes the same size, so a failed partial refetch appends only the
                // rows not shown yet.
                GetFloor(kz, pn, size);
                tryTimes++;
            }
        }
        #endregion

        #region ******热点推荐******
        /// <summary>
        /// 显示热点推荐
        /// </summary>
        public async Task<bool> GetHot()
        {
            // Loads the hot list for the current user's UID. It returns true when finished and
            // false when skipped as busy or handed to a re-call. On success it replaces both
            // HotList and the StorageSettings.Hot copy.
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return true;
            }

            if (HotProgress)
            {
                return false;
            }
            else
            {
                HotProgress = true;
            }

            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            para.Add(Parameters.NetType);
            para.Add("uid=" + StorageSettings.UserCache.Value.UID);

            string PostStr = SignHelper.GetParaWithSign(para);

            try
            {
                Stream stream = await WebHelper.GetStreamByPost(RequestURL.Hot, PostStr.ToByteArrayByUTF8Format());
                HotModel hotModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(HotModel)) as HotModel;

                HotProgress = false;
                if (hotModel.ErrorCode == "0")
                {
                    HotList.Clear();
                    StorageSettings.Hot.Value.Clear();
                    foreach (var item in hotModel.HotList)
                    {
                        HotList.Add(item);
                        StorageSettings.Hot.Value.Add(item);
                    }

                    return true;
                }
                else if (hotModel.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!String.IsNullOrEmpty(hotModel.ErrorMsg))
                {
                    MessageBox.Show(hotModel.ErrorMsg);
                }
                return true;
            }
            catch (Exception exp)
            {
                HotProgress = false;
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", "热点推荐加载失败，请重新加载!");
                    return true;
                }
                GetHot();
                tryTimes++;
                return false;
            }
        }
        #endregion

        #region 表情处理相关
        /// <summary>
        /// 获取提交表情Code数据
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetFace()
        {
            // Builds a new code-to-name map on each call. Dictionary.Add throws ArgumentException
            // on a repeated key, so each code listed here must be unique.
            Dictionary<string, string> faceDic = new Dictionary<string, string>();
            faceDic.Add("image_emoticon", "呵呵");
            faceDic.Add("image_emoticon2", "哈哈");
            faceDic.Add("image_emoticon3", "吐舌");
            faceDic.Add("image_emoticon4", "啊");
            faceDic.Add("image_emoticon5", "酷");
            faceDic.Add("image_emoticon6", "怒");
            faceDic.Add("image_emoticon7", "开心");
            faceDic.Add("image_emoticon8", "汗");
            faceDic.Add("image_emoticon9", "泪");
            faceDic.Add("image_emoticon10", "黑线");
            faceDic.Add("image_emoticon11", "鄙视");
            faceDic.Add("image_emoticon12", "不高兴");
            faceDic.Add("image_emoticon13", "真棒");
            faceDic.Add("image_emoticon14", "钱");
            faceDic.Add("image_emoticon15", "疑问");
            faceDic.Add("image_emoticon16", "阴险");
            faceDic.Add("image_emoticon17", "吐");
            faceDic.Add("image_emoticon18", "咦");
            faceDic.Add("image_emoticon19", "委屈");
            faceDic.Add("image_emoticon20", "花心");
            faceDic.Add("image_emoticon21", "呼~");
            faceDic.Add("image_emoticon22", "笑眼");
            faceDic.Add("image_emoticon23", "冷");
            faceDic.Add("image_emoticon24", "太开心");
            faceDic.Add("image_emoticon25", "滑稽");
            faceDic.Add("image_emoticon26", "勉强");
            faceDic.Add("image_emoticon27", "狂汗");
            faceDic.Add("image_emoticon28", "乖");
            faceDic.Add("image_emoticon29", "睡觉");
            faceDic.Add("image_emoticon30", "惊哭");
            faceDic.Add("image_emoticon31", "升起");
            faceDic.Add("image_emoticon32", "惊讶");
            faceDic.Add("image_emoticon33", "喷");
            faceDic.Add("image_emoticon34", "爱心");
            faceDic.Add("image_emoticon35", "心碎");
            faceDic.Add("image_emoticon36", "玫瑰");
            faceDic.Add("image_emoticon37", "礼物");
            faceDic.Add("image_emoticon38", "彩虹");
            faceDic.Add("image_emoticon39", "星星月亮");
            faceDic.Add("image_emoticon40", "太阳");
            faceDic.Add("image_emoticon41", "钱币");
            faceDic.Add("image_emoticon42", "灯泡");
            faceDic.Add("image_emoticon43", "茶杯");
            faceDic.Add("image_emoticon44", "蛋糕");
            faceDic.Add("image_emoticon45", "音乐");
            faceDic.Add("image_emoticon46", "haha");
            faceDic.Add("image_emoticon47", "胜利");
            faceDic.Add("image_emoticon48", "大拇指");
            faceDic.Add("image_emoticon49", "弱");
            faceDic.Add("image_emoticon50", "OK");

            faceDic.Add("ali_047", "哭着跑");
            faceDic.Add("ali_050", "惆怅~");
            faceDic.Add("ali_051", "摸头");
            faceDic.Add("ali_052", "蹭");
            faceDic.Add("ali_053", "打滚");
            faceDic.Add("ali_054", "叩拜");
            faceDic.Add("ali_055", "摸");
            faceDic.Add("ali_056", "数钱");
            faceDic.Add("ali_059", "加1");
            faceDic.Add("ali_060", "压力");
            faceDic.Add("ali_061", "表逼我");
            faceDic.Add("ali_062", "人呢");
            faceDic.Add("ali_063", "摇晃");
            faceDic.Add("ali_064", "打地鼠");
            faceDic.Add("ali_065", "这个屌");
            faceDic.Add("ali_066", "恐慌");
            faceDic.Add("ali_067", "晕乎乎");
            faceDic.Add("ali_068", "浮云");
            faceDic.Add("ali_069", "给力");
            faceDic.Add("ali_070", "杯具了");

            faceDic.Add("yz_001", "焦糖舞");
            faceDic.Add("yz_002", "翻滚");
            faceDic.Add("yz_003", "拍屁股做鬼脸");
            faceDic.Add("yz_004", "不");
            faceDic.Add("yz_005", "河蟹掉啦");
            faceDic.Add("yz_006", "哦耶");
            faceDic.Add("yz_007", "我倒");
            faceDic.Add("yz_008", "投降");
            faceDic.Add("yz_009", "听音乐");
            faceDic.Add("yz_010", "被砸");
            faceDic.Add("yz_011", "吐舌头");
            faceDic.Add("yz_012", "太好啦");
            faceDic.Add("yz_013", "财源滚滚");
            faceDic.Add("yz_014", "人去哪了");
            faceDic.Add("yz_016", "偷笑");
            faceDic.Add("yz_017", "卷被");
            faceDic.Add("yz_018", "看楼上");
            faceDic.Add("yz_019", "我抽");
            faceDic.Add("yz_020", "有木有");
            faceDic.Add("yz_021", "哭");

            faceDic.Add("b01", "微笑");
            faceDic.Add("b02", "帅哥");
            faceDic.Add("b03", "美女");
            faceDic.Add("b04", "老大");
            faceDic.Add("b05", "哈哈哈");
            faceDic.Add("b06", "奸笑");
            faceDic.Add("b07", "傻乐");
            faceDic.Add("b08", "飞吻");
            faceDic.Add("b09", "害羞");
            faceDic.Add("b10", "花痴");
            faceDic.Add("b11", "憧憬");
            faceDic.Add("b12", "你牛");
            faceDic.Add("b13", "鼓掌");
            faceDic.Add("b14", "可爱");
            faceDic.Add("b15", "太委屈");
            faceDic.Add("b16", "大哭");
            faceDic.Add("b17", "泪奔");
            faceDic.Add("b18", "寻死");
            faceDic.Add("b19", "非常惊讶");
            faceDic.Add("b20", "表示疑问");

            return faceDic;
        }

        /// <summary>
        /// 可供选择的表情列表
        /// </summary>
        private ObservableCollection<FaceModel> faceList;
        public ObservableCollection<FaceModel> FaceList
        {
            get
            {
                return faceList ?? (faceList = new ObservableCollection<FaceModel>());
            }
            set { faceList = value; }
        }

        public void AddFace()
        {
            if (FaceList.Count <= 0)
            {
                Dictionary<string, string> dic = GetFace();

                foreach (var item in dic)
                {
                    FaceModel model = new FaceModel();
                    model.Code = item.Key;
                    model.Describe = item.Value;
                    model.Src = "/Images/expression/" + item.Key + "@2x.png";
                    this.FaceList.Add(model);
                }
            }
        }
        #endregion

        #region 操作吧页面
        bool deleteBarProgress;//加载"正在删除吧"进度

        /// <summary>
        /// Bound progress flag for DeleteForum. It is not checked as a guard, so overlapping
        /// deletes can run.
        /// </summary>
        public bool DeleteBarProgress
        {
            get { return deleteBarProgress; }
            set
            {
                deleteBarProgress = value;
                RaisePropertyChanged("DeleteBarProgress");
            }
        }
        /// <summary>
        /// 删除关注的吧/喜欢不吧
        /// </summary>
        /// <param name="fid"></param>
        /// <param name="favoType">3：无关 2：关注的吧 1：喜欢的吧 0：不喜欢</param>
        public async void DeleteForum(string fid, string kw, string favoType)
        {
            // Sends favo_type with the forum's fid and kw, using the cached user TBS. On success
            // it toasts and reloads the bar lists so the removed forum disappears. Failures follow
            // the shared tryTimes rule.
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return;
            }

            this.DeleteBarProgress = true;
            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            para.Add("favo_type=" + favoType);
            para.Add("fid=" + fid);
            para.Add("kw=" + kw);
            para.Add(Parameters.NetType);
            para.Add("tbs=" + StorageSettings.UserCache.Value.TBS);

            string PostStr = SignHelper.GetParaWithSign(para);

            try
            {
                Stream stream = await WebHelper.GetStreamByPost(RequestURL.UnFavoLikeBar, PostStr.ToByteArrayByUTF8Format());
                BaseModel model = DataContractJSONSerializationHelper.Deserialize(stream, typeof(BaseModel)) as BaseModel;

                this.DeleteBarProgress = false;
                if (model.ErrorCode == "0")
                {
                    Utilities.ShowToastPrompt("", "删除成功");
                    GetFavoLikeBar("1");
                }
                else if (model.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!String.IsNullOrEmpty(model.ErrorMsg))
                {
                    MessageBox.Show(model.ErrorMsg);
                }
            }
            catch (Exception exp)
            {
                this.DeleteBarProgress = false;
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", "操作失败，请重试!");
                    return;
                }
                DeleteForum(fid, kw, favoType);
                tryTimes++;
            }
        }

        /// <summary>
        /// 无影响的操作/辅助操作，因联想词出自贴吧PC与WP的相同接口
        /// </summary>
        public async void BarSug()
        {
            // Sends the common signed parameters plus a fixed q value, reads the reply as
            // BaseModel, and clears HotProgress. On success it shows a toast and reloads the bar
            // lists. Failures follow the shared tryTimes rule and end with Parameters.ErrorMsg.
            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            para.Add(Parameters.NetType);
            para.Add("q=老子是癞蛤蟆");

            string PostStr = SignHelper.GetParaWithSign(para);

            try
            {
                Stream stream = await WebHelper.GetStreamByPost(RequestURL.BarSug, PostStr.ToByteArrayByUTF8Format());
                BaseModel barSugModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(BaseModel)) as BaseModel;

                this.HotProgress = false;
                if (barSugModel.ErrorCode == "0")
                {
                    Utilities.ShowToastPrompt("", "删除成功");
                    GetFavoLikeBar("1");
                }
                else if (!String.IsNullOrEmpty(barSugModel.ErrorMsg))
                {
                    MessageBox.Show(barSugModel.ErrorMsg);
                }
            }
            catch (Exception exp)
            {
                this.HotProgress = false;
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", Parameters.ErrorMsg);
                    return;
                }
                BarSug();
                tryTimes++;
            }
        }
        #endregion

        #region "回复我/@我"页面
        private bool replyMeProgress;//加载“回复我”进度
        /// <summary>
        /// Bound progress flag for ReplyMe. The separate isReplyMeBusy flag is what
        /// GetMoreReplyMeCmd checks.
        /// </summary>
        public bool ReplyMeProgress
        {
            get { return replyMeProgress; }
            set
            {
                replyMeProgress = value;
                RaisePropertyChanged("ReplyMeProgress");
            }
        }

        /// <summary>
        /// 回复我页面状态
        /// </summary>
        Boolean isReplyMeBusy = false;//是否正在加载页面数据

        private PageModel replyMePage;
        /// <summary>
        /// Replaced on each successful ReplyMe. GetMoreReplyMeCmd reads HasMore and parses
        /// CurrentPage from it.
        /// </summary>
        public PageModel ReplyMePage
        {
            get { return replyMePage ?? (replyMePage = new PageModel()); }
            set
            {
                replyMePage = value;
            }
        }


        /// <summary>
        /// 回复我
        /// </summary>       
        private RelayCommand getReplyMeCmd;

        /// <summary>
        /// Clears the list before requesting page 1, because ReplyMe only appends.
        /// </summary>
        public RelayCommand GetReplyMeCmd
        {
            get
            {
                return getReplyMeCmd ?? (getReplyMeCmd = new RelayCommand(
                    () =>
                    {
                        ReplyMeList.Clear();
                        ReplyMe("1");
                    }));
            }
        }

        /// <summary>
        /// 查看更多“回复我”
        /// </summary>      
        private RelayCommand getMoreReplyMeCmd;

        /// <summary>
        /// Loads the next page only after a first page exists, while the last page reported HasMore
        /// "1" and no request is pending. Example: CurrentPage "1" with HasMore "1" requests page
        /// "2".
        /// </summary>
        public RelayCommand GetMoreReplyMeCmd
        {
            get
            {
                return getMoreReplyMeCmd ?? (getMoreReplyMeCmd = new RelayCommand(
                    () =>
                    {
                        if (ReplyMeList.Count <= 0)
                        {
                            return;
                        }
                        if (ReplyMePage.HasMore == "1" && !isReplyMeBusy)
                        {
                            ReplyMe((Convert.ToInt32(ReplyMePage.CurrentPage) + 1).ToString());
                        }
                    }));//new RelayCommand
            }
        }


        private ObservableCollection<ReplyListModel> replyMeList;//回复列表
        /// <summary>
        /// Only appended to by ReplyMe; the refresh command clears it.
        /// </summary>
        public ObservableCollection<ReplyListModel> ReplyMeList
        {
            get { return replyMeList ?? (replyMeList = new ObservableCollection<ReplyListModel>()); }
            set { replyMeList = value; }
        }

        /// <summary>
        /// 回复我
        /// </summary>
        public async void ReplyMe(string pn = "1")
        {
            // Loads one page of replies addressed to the current UID and appends them. Items of
            // Type "2" copy Title into QuoteContent. Times become "MM-dd HH:mm", and portraits get
            // the Parameters.PhotoUrl prefix. An empty page 1 sends "NoReplyMe", while an empty
            // later page adds nothing.
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return;
            }

            // Set before the request so GetMoreReplyMeCmd cannot start a second page. Every path
            // after the await clears it.
            isReplyMeBusy = true;
            ReplyMeProgress = true;

            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            para.Add(Parameters.NetType);
            para.Add("pn=" + pn);
            para.Add("uid=" + StorageSettings.UserCache.Value.UID);

            string PostStr = SignHelper.GetParaWithSign(para);

            try
            {
                Stream stream = await WebHelper.GetStreamByPost(RequestURL.ReplyMe, PostStr.ToByteArrayByUTF8Format());
                ReplyMeModel replyMeModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(ReplyMeModel)) as ReplyMeModel;

                isReplyMeBusy = false;
                ReplyMeProgress = false;

                if (replyMeModel.ErrorCode == "0")
                {
                    ReplyMePage = replyMeModel.Page;
                    if (replyMeModel.ReplyList.Any())
                    {
                        foreach (var item in replyMeModel.ReplyList)
                        {
                            if (item.Type == "2")
                            {
                                item.QuoteContent = item.Title;//忽略title和content的区别
                            }

                            item.Time = ConvertDateTime.GetNoralTime(item.Time).ToString("MM-dd HH:mm");
                            item.Replyer.Portrait = Parameters.PhotoUrl + item.Replyer.Portrait;
                            ReplyMeList.Add(item);
                        }
                    }
                    else if (pn == "1")
                    {
                        Messenger.Default.Send<bool>(true, "NoReplyMe");
                    }
                }
                else if (replyMeModel.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!String.IsNullOrEmpty(replyMeModel.ErrorMsg))
                {
                    MessageBox.Show(replyMeModel.ErrorMsg);
                }
            }
            catch (Exception exp)
            {
                isReplyMeBusy = false;
                ReplyMeProgress = false;
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", "加载失败，请重试!");
                    return;
                }
                ReplyMe(pn);
                tryTimes++;
            }
        }
        #endregion

        #region "@我的"页面

        private bool atMeProgress;//加载“@我的”进度
        /// <summary>
        /// Bound progress flag for AtMe; GetMoreAtMeCmd checks isAtMeBusy instead.
        /// </summary>
        public bool AtMeProgress
        {
            get { return atMeProgress; }
            set
            {
                atMeProgress = value;
                RaisePropertyChanged("AtMeProgress");
            }
        }

        /// <summary>
        /// @我页面状态
        /// </summary>
        Boolean isAtMeBusy = false;//是否正在加载页面数据

        private PageModel atMePage;
        /// <summary>
        /// Replaced on each successful AtMe; read by GetMoreAtMeCmd for HasMore and CurrentPage.
        /// </summary>
        public PageModel AtMePage
        {
            get { return atMePage ?? (atMePage = new PageModel()); }
            set
            {
                atMePage = value;
            }
        }

        /// <summary>
        /// @我
        /// </summary>        
        private RelayCommand getAtMeCmd;

        /// <summary>
        /// Clears the list before requesting page 1, since AtMe only appends.
        /// </summary>
        public RelayCommand GetAtMeCmd
        {
            get
            {
                return getAtMeCmd ?? (getAtMeCmd = new RelayCommand(
                    () =>
                    {
                        AtMeList.Clear();
                        AtMe("1");
                    }));
            }
        }

        /// <summary>
        /// 查看更多“@我的”
        /// </summary>       
        private RelayCommand getMoreAtMeCmd;

        public RelayCommand GetMoreAtMeCmd
        {
            get
            {
                return getMoreAtMeCmd ?? (getMoreAtMeCmd = new RelayCommand(
                    () =>
                    {
                        if (AtMeList.Count <= 0)
                        {
                            return;
                        }
                        if (AtMePage.HasMore == "1" && !isAtMeBusy)//该页防止在此检测上发生的访问无结果，因为该处无法判断该数存在性
                        {
                            AtMe((Convert.ToInt32(AtMePage.CurrentPage) + 1).ToString());
                        }
                    }));//new RelayCommand
            }
        }

        private ObservableCollection<ReplyListModel> atMeList;//@我列表
        /// <summary>
        /// Only appended to by AtMe; the refresh command clears it.
        /// </summary>
        public ObservableCollection<ReplyListModel> AtMeList
        {
            get { return atMeList ?? (atMeList = new ObservableCollection<ReplyListModel>()); }
            set { atMeList = value; }
        }

        /// <summary>
        /// @我
        /// </summary>     
        public async void AtMe(string pn = "1")
        {
            // Same flow as ReplyMe, without the Type "2" title copy. An empty page 1 sends
            // "NoAtMe".
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return;
            }

            isAtMeBusy = true;
            AtMeProgress = true;

            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            para.Add(Parameters.NetType);
            para.Add("pn=" + pn);
            para.Add("uid=" + StorageSettings.UserCache.Value.UID);

            string PostStr = SignHelper.GetParaWithSign(para);

            try
            {
                Stream stream = await WebHelper.GetStreamByPost(RequestURL.AtMe, PostStr.ToByteArrayByUTF8Format());
                AtMeModel atMeModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(AtMeModel)) as AtMeModel;

                isAtMeBusy = false;
                AtMeProgress = false;

                if (atMeModel.ErrorCode == "0")
                {
                    AtMePage = atMeModel.Page;
                    if (atMeModel.AtList.Any())
                    {
                        foreach (var item in atMeModel.AtList)
                        {
                            item.Time = ConvertDateTime.GetNoralTime(item.Time).ToString("MM-dd HH:mm");
                            item.Replyer.Portrait = Parameters.PhotoUrl + item.Replyer.Portrait;
                            AtMeList.Add(item);
                        }
                    }
                    else if (pn == "1")
                    {
                        Messenger.Default.Send<bool>(true, "NoAtMe");
                    }
                }
                else if (atMeModel.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!String.IsNullOrEmpty(atMeModel.ErrorMsg))
                {
                    MessageBox.Show(atMeModel.ErrorMsg);
                }
            }
            catch (Exception exp)
            {
                isAtMeBusy = false;
                AtMeProgress = false;
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", "加载失败，请重试!");
                    return;
                }
                AtMe(pn);
                tryTimes++;
            }
        }
        #endregion

        #region 其他页面上使用的方法块
        /// <summary>
        /// 草稿暂存时使用
        /// </summary>
        /// <param name="pubType"></param>
        public async void GetVCode(string pubType)
        {
            // Fetches a captcha for pubType in the current forum and thread and stores its picture
            // URL and MD5, which AddTheme and Reply later send with the typed code.
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return;
            }

            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            para.Add("fid=" + CurrentForum.Id);
            para.Add("kw=" + CurrentForum.Name);
            para.Add(Parameters.NetType);
            para.Add("pub_type=" + pubType);
            para.Add("tid=" + ThemeId);
            string PostStr = SignHelper.GetParaWithSign(para);

            try
            {
                Stream stream = await WebHelper.GetStreamByPost(RequestURL.GetVCode, PostStr.ToByteArrayByUTF8Format());

                GetVCodeModel getVCodeModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(GetVCodeModel)) as GetVCodeModel;

                if (getVCodeModel.ErrorCode == "0")
                {
                    VCodeUrl = getVCodeModel.Anti.VCodePicUrl;
                    VCodeMD5 = getVCodeModel.Anti.VCodeMd5;
                }
                else if (getVCodeModel.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!String.IsNullOrEmpty(getVCodeModel.ErrorMsg))
                {
                    MessageBox.Show(getVCodeModel.ErrorMsg);
                }
            }
            catch (Exception exp)
            {
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", "操作失败，请重试!");
                    return;
                }
                GetVCode(pubType);
                tryTimes++;
            }
        }

        /// <summary>
        /// Sends device details with the signed parameters. On success it keeps an already cached
        /// ClientID and stores the server's id only when none is cached, while the head-image host
        /// is always overwritten. Exceptions are ignored, with no message and no re-call.
        /// </summary>
        public async void GetSync()
        {
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return;
            }

            List<string> para = new List<string>();
            para.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            para.Add(Parameters.ClientID);
            para.Add(Parameters.ClientType);
            para.Add(Parameters.ClientVersion);
            para.Add(Parameters.IMEI);
            para.Add("_msg_status=" + DeviceInfo.GetMsgStatus());
            para.Add("_phone_imei=" + DeviceInfo.GetIMEI());
            para.Add("_phone_screen=" + DeviceInfo.GetPhoneScreen());
            para.Add("_os_version=" + DeviceInfo.GetOsVersion());
            para.Add(Parameters.NetType);
            string PostStr = SignHelper.GetParaWithSign(para);

            try
            {
                Stream stream = await WebHelper.GetStreamByPost(RequestURL.Sync, PostStr.ToByteArrayByUTF8Format());
                SyncModel syncModel = DataContractJSONSerializationHelper.Deserialize(stream, typeof(SyncModel)) as SyncModel;
                if (syncModel.ErrorCode == "0")
                {
                    if (string.IsNullOrEmpty(StorageSettings.UserCache.Value.ClientID))
                    {
                        StorageSettings.UserCache.Value.ClientID = syncModel.Client.ClientId;
                    }
                    StorageSettings.HeadImgUrl.Value = syncModel.Config.SmallHeadImageHost;
                }
                else if (syncModel.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
            }
            catch (Exception exp)
            {
            }
        }
        #endregion
        #endregion
    }
}
