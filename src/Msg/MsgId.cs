/*
 * Numeric ids for client–server messages; Balloon, for example, sends ID_ClickBall after a pop.
 * Every member has an explicit value, so reordering members changes nothing, but editing a number
 * changes which message it means.
 */
namespace Msg { 
  
    /// <summary>
    /// No member has the values 8, 19, 26, 35 or 72, so any of those numbers cast to MsgId has no
    /// name.
    /// </summary>
    public enum MsgId {
        ID_HeartBeat  =1,      // 心跳包
        ID_Login  =2,        // 登入
        ID_SrvVersion  =3,     //版本号
        ID_MsgServerTime  =4,  // 当前服务器时间
        ID_PlayerInfo  =5,     // 玩家信息
        ID_CreatePlayer  =6,   // 创建角色
        ID_BuyItem  =7,        // 道具购买    
        /// <summary>
        /// ID_UseItem is 9 because 8 is skipped.
        /// </summary>
        ID_UseItem  =9, 
        ID_MsgTip =10,
        ID_GameServer =11,     //游戏服务器信息
        ID_VipInfo =12,        //Vip信息
        ID_GetTimeGold =13,    //领取时间金币
        ID_EmailData =14,      // 邮件数据
        ID_Email =15,          // 邮件
        ID_ReadEmail  =16,     // 读邮件
        ID_GetEmailItem  =17,  // 领取邮件道具
        ID_DeleteEmail  =18,   // 删除邮件
        ID_ModifyHead  =20,
        ID_ModifyNickName  =21,
        //------------------------
        ID_Rotate  =22,              //转盘   
        ID_Achievement  =23, 
        ID_AchievementData  =24,
        ID_FinishAchievement =25,
        ID_MapData  = 27,        // 服务器->客户端  地图数据 
        ID_Map  = 28,            // 地图信息
        ID_EnterMap  = 29,       // 客户端->服务器 进入地图
        ID_ExitMap  = 30,        // 客户端->服务器 离开地图
        ID_GameRotateStart  = 31,  //地图内转盘
        ID_GameRotateResult  = 32, 
        ID_GameRotateOver  = 33,                
        ID_ShotGold  = 34,       // 用户发射金币的数量 
        ID_ReduceGold  = 36,
        ID_PoolRotate  = 37,   //SERVER->CLIENT  开始转盘
        ID_Item  = 38,            // 服务器->客户端 道具
        ID_ItemData  = 39,        // 服务器->客户端 道具数据
        ID_DeleteItem  =40,     //服务器->客户端 删除数据
        ID_ItemChange  =41,     //服务器->客户端 道具数量改变
        ID_AddItem  =42,          //服务器->客户端 增加道具
        ID_AddCoins  =43,    // 服务器->客户端 增加金币
        ID_ShotResult  =44, // 发射子弹结果
        ID_PlayerDetail  =45, // 详细玩家数据
        ID_ShotBox  =46,
        ID_ReqGold  =47,
        ID_GoldChange  =48,
        ID_AddExp  =49,
        ID_PoolRotateOver  =50,
        ID_BindAccount  =51,
        ID_DelAchievement  =52,
        ID_GetMapReward  =53,
        ID_RankData  =54,
        ID_Activity  =55,// 角色活动数据
        ID_CsvActivity  =56,//服务器推送的活动数据
        ID_CsvActivityData  =57,//服务器推送的活动数据明细
        ID_FinishActivity  =58,
        ID_BuyBill  =59,
        ID_GetFreeGold  =60,
        ID_PushAll  =61,
        ID_FinishGuide  =62,
        ID_GetGiftWord  =63,
        ID_DelActivity  =64,
        ID_CoinChange  =65,
        ID_CompoundItem  =66,
        ID_SaleItem  =67,
        ID_ClothesUp  =68,
        ID_UseSkill  =69,
        ID_ModifyCoin  =70,
        ID_Task  =71,
        ID_FinishTask=73,
        ID_GetEnergy  =74,
        ID_FreshTask  =75, //刷新任务
        ID_ResetCmd  =76, //重连指令
        ID_MsgEncode  =77, //信息协议收到后加密
        ID_Duplicate  =78,//关卡数据
        ID_DuplicateData  =79, //关卡开关数据
        ID_DuplicateRotateResult  = 80,
        ID_Pet =81,               //宠物
        ID_PetData =82,               //宠物
        ID_CompoundPet =83,               //宠物
        ID_PetUp =84,               //宠物
        ID_ChangePet =85,
        ID_GetPetGold =86,
        ID_PoolData =87,   // 奖池信息
        ID_AchTip =88,    //成就完成提示信息
        /// <summary>
        /// Sent by Balloon three seconds after a balloon is popped.
        /// </summary>
        ID_ClickBall =89,
        ID_DeliverGood =90, // 发货
        ID_ShareFaceBook =91,
        /// <summary>
        /// The highest value, 92; the enum uses the default int underlying type.
        /// </summary>
        ID_IOSDiliver =92,
    }
 
  
}
