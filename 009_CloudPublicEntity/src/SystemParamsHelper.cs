/*
 * Supplies the system's configurable business parameters: per-depot parameter objects cached in
 * Redis, and the system-wide parameter object with built-in defaults filled in. The depot methods
 * share one Redis key format. GetRdsDepotParams fills that key from the b_depot table on a miss,
 * GetDepotParams only reads it, and RemoveDepotParams deletes it so the next GetRdsDepotParams
 * reloads from the database. GetParams reads the system key and then walks the lists from GetP1001
 * through GetP1012 in a fixed order, adding each listed default only where the stored object has
 * no value. Stored values therefore always win over defaults. GetP1022 is public but is not part
 * of that merge.
 */
namespace Cloud.Public.Entity
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Static helpers with no instance state. Every method opens and disposes its own RedisHelper
    /// inside a using block, so no connection is held between calls. Each GetPxxxx method and each
    /// private option getter builds a new list on every call, so callers can change what they get
    /// back without affecting later calls.
    /// </summary>
    public static class SystemParamsHelper
    {
        /// <summary>
        /// Read-through cache for one depot's parameters. A cache hit returns the parsed Redis
        /// string without touching the database. On a miss the method reads b_depot.paramjson,
        /// turns a missing or unparsable value into an empty object, writes that object back to
        /// Redis and returns it. After the first lookup of a depot, later calls are served from
        /// Redis until the entry expires or RemoveDepotParams deletes it.
        /// </summary>
        public static DbObject GetRdsDepotParams(DbFactory db, string depot_id)
        {
            // Key layout: prefix, the database name from CloudHelper.BaseDB(), ".depot.", then the
            // depot id. For example, if BaseDB() gives "X" and depot_id is "7", the key is
            // "cloudstore.depot.params:X.depot.7". RemoveDepotParams and GetDepotParams build the
            // same string, so all three must change together or they will read and delete
            // different entries.
            string key = "cloudstore.depot.params:" + CloudHelper.BaseDB() + ".depot." + depot_id;
            using (RedisHelper rds = new RedisHelper())
            {
                // The existence check comes first so that a hit never reaches the SQL below. The
                // cached string is whatever was last written by this method or by any other writer
                // of the same key.
                if (rds.ExistsKey(key))
                {
                    return JsonHelper.JsonToDbObject(rds.GetString(key));
                }
                // depot_id is passed as a query parameter through QueryParam<string> and is not
                // concatenated into the SQL text. Only the paramjson column is selected, so the
                // DbObject returned here carries that single field.
                DbObject item = db.QueryItem("SELECT paramjson FROM dbo.b_depot WHERE id = @depot_id", new object[] { new QueryParam<string>(depot_id) });
                // The stored column is JSON text. Parsing it here means the cache below holds the
                // same shape as the database value, re-serialised through AsJson.
                DbObject result = JsonHelper.JsonToDbObject(item.GetString("paramjson"));
                // A null parse result, for example from an empty or invalid paramjson, is replaced
                // with an empty object. Callers always get a non-null object on this path, and the
                // empty object is cached too, so a depot with no parameters does not query the
                // database again on every lookup.
                if (result == null)
                {
                    result = new DbObject();
                }
                // The cache write passes 86400 as the expiry argument to RedisHelper.Set. A change
                // made directly to b_depot.paramjson is not seen by this method until that entry
                // expires or RemoveDepotParams is called for the depot.
                rds.Set<string>(key, JsonHelper.AsJson<DbObject>(result), 86400);
                return result;
            }
        }

        /// <summary>
        /// Invalidates the cached parameters of one depot. Once the key is gone, the next
        /// GetRdsDepotParams call misses, reads b_depot again and writes a fresh copy.
        /// GetDepotParams returns an empty object until that reload happens.
        /// </summary>
        public static void RemoveDepotParams(DbFactory db, string depot_id)
        {
            // Must build exactly the key used by GetRdsDepotParams and GetDepotParams. Otherwise
            // the wrong entry is removed and stale parameters keep being served.
            string key = "cloudstore.depot.params:" + CloudHelper.BaseDB() + ".depot." + depot_id;
            using (RedisHelper rds = new RedisHelper())
            {
                // Remove is only attempted when the key exists, so calling this for a depot that
                // was never cached does nothing.
                if (rds.ExistsKey(key))
                {
                    rds.Remove(key);
                }
            }
        }

        /// <summary>
        /// Cache-only read of a depot's parameters. Unlike GetRdsDepotParams it never queries the
        /// database and never writes Redis. A missing key, an empty or whitespace string, or
        /// unparsable JSON each produce an empty DbObject, so the result is never null.
        /// </summary>
        public static DbObject GetDepotParams(string depot_id)
        {
            // The starting empty object is what gets returned when the key does not exist, because
            // neither branch below runs in that case.
            DbObject result = new DbObject();
            string key = "cloudstore.depot.params:" + CloudHelper.BaseDB() + ".depot." + depot_id;
            using (RedisHelper rds = new RedisHelper())
            {
                if (rds.ExistsKey(key))
                {
                    string json = rds.GetString(key);
                    // Blank strings are handled here without calling the JSON parser.
                    if (string.IsNullOrWhiteSpace(json))
                    {
                        result = new DbObject();
                    }
                    else
                    {
                        // JsonToDbObject may yield null for text it cannot turn into an object.
                        // The check that follows turns that into an empty object so callers can
                        // read fields without a null test.
                        result = JsonHelper.JsonToDbObject(json);
                        if (result == null)
                        {
                            result = new DbObject();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the full system parameter object. Stored values come from one Redis key per
        /// database, and every parameter defined in the GetP1001 to GetP1012 lists that is absent
        /// from the stored object receives the default it was declared with. The result is a fresh
        /// object on each call and is not written back to Redis.
        /// </summary>
        public static DbObject GetParams()
        {
            DbObject syn = new DbObject();
            using (RedisHelper rds = new RedisHelper())
            {
                // The system-wide key depends only on the database name. For a BaseDB() of "X" it
                // is "cloudstore.system.params:database.X". No method in this class writes it.
                string key = "cloudstore.system.params:database." + CloudHelper.BaseDB();
                if (rds.ExistsKey(key))
                {
                    string jsonStr = rds.GetString(key);
                    // If the stored string cannot be parsed, the object is reset to empty just
                    // below. All parameters then take their defaults rather than the call failing.
                    syn = JsonHelper.JsonToDbObject(jsonStr);
                    if (syn == null)
                    {
                        syn = new DbObject();
                    }
                }
            }
            // The merge rule repeated in every loop: a FieldName already present is left as it is,
            // otherwise the entry's DefaultValue is set. Example: stored JSON holds a field A with
            // value 30 and a list declares A with default 20, so the result keeps 30. An unset
            // field B with default false becomes false.
            foreach (BusinessParamEntity item in GetP1001())
            {
                if (!syn.ContainsKey(item.FieldName))
                {
                    syn.Set(item.FieldName, item.DefaultValue);
                }
            }
            // Adds the defaults for basic-archive control, document-detail rules, document
            // operations, reference requirements, store-version settings, receiving rules,
            // password policy and lock-account options. If a FieldName were also declared in
            // GetP1001, the default from GetP1001 would stay, because the earlier loop already set
            // the key.
            foreach (BusinessParamEntity item in GetP1002())
            {
                if (!syn.ContainsKey(item.FieldName))
                {
                    syn.Set(item.FieldName, item.DefaultValue);
                }
            }
            // Adds production and purchasing defaults: price-source combos for referenced and
            // newly entered documents, document editing switches and arrival or stock-in audit
            // checks.
            foreach (BusinessParamEntity item in GetP1003())
            {
                if (!syn.ContainsKey(item.FieldName))
                {
                    syn.Set(item.FieldName, item.DefaultValue);
                }
            }
            // Adds demand, allocation, shipping, balance and goods-distribution defaults. No
            // method numbered 1004 is merged; the sequence goes from 1003 to 1005.
            foreach (BusinessParamEntity item in GetP1005())
            {
                if (!syn.ContainsKey(item.FieldName))
                {
                    syn.Set(item.FieldName, item.DefaultValue);
                }
            }

            // Adds return-flow defaults: auto-generation switches between return documents,
            // discount sources and return restriction checks.
            foreach (BusinessParamEntity item in GetP1006())
            {
                if (!syn.ContainsKey(item.FieldName))
                {
                    syn.Set(item.FieldName, item.DefaultValue);
                }
            }
            // Adds transfer defaults for same-area and cross-area transfer notices and delivery
            // documents.
            foreach (BusinessParamEntity item in GetP1007())
            {
                if (!syn.ContainsKey(item.FieldName))
                {
                    syn.Set(item.FieldName, item.DefaultValue);
                }
            }
            // Adds stock-count defaults, the smallest list merged here.
            foreach (BusinessParamEntity item in GetP1008())
            {
                if (!syn.ContainsKey(item.FieldName))
                {
                    syn.Set(item.FieldName, item.DefaultValue);
                }
            }
            // Adds point-of-sale, member, sales-target, daily-closing and miscellaneous store
            // defaults, the longest single list after GetP1001.
            foreach (BusinessParamEntity item in GetP1009())
            {
                if (!syn.ContainsKey(item.FieldName))
                {
                    syn.Set(item.FieldName, item.DefaultValue);
                }
            }
            // Adds finance voucher, statement rounding and joint-operation settlement defaults.
            foreach (BusinessParamEntity item in GetP1010())
            {
                if (!syn.ContainsKey(item.FieldName))
                {
                    syn.Set(item.FieldName, item.DefaultValue);
                }
            }
            // Adds nothing, since GetP1011 returns an empty list.
            foreach (BusinessParamEntity item in GetP1011())
            {
                if (!syn.ContainsKey(item.FieldName))
                {
                    syn.Set(item.FieldName, item.DefaultValue);
                }
            }
            // Adds member-related defaults. This is the last list merged, so for any duplicate
            // FieldName its defaults lose to every earlier list.
            foreach (BusinessParamEntity item in GetP1012())
            {
                if (!syn.ContainsKey(item.FieldName))
                {
                    syn.Set(item.FieldName, item.DefaultValue);
                }
            }

            // Returns the merged object. Keys that exist only in Redis and in no list pass through
            // unchanged.
            return syn;
        }

        /// <summary>
        /// Declares the general system parameters as BusinessParamEntity entries built through
        /// typed factories: AddCheck for switches, AddInt, AddFloat, AddText and AddDate for
        /// values, and AddCombox for a choice from a DbArray of options. Judging by the calls, each
        /// entry carries a numeric id, a label, a group name as third argument, a field code, a
        /// default and an optional note. GetParams reads only FieldName and DefaultValue from these
        /// entries.
        /// </summary>
        public static List<BusinessParamEntity> GetP1001()
        {
            List<BusinessParamEntity> list = new List<BusinessParamEntity>();
            // Switch entries pass a bool default. This one starts enabled, while most switches in
            // the file start false.
            list.Add(BusinessParamEntity.AddCheck(1001004, "启用系统个性菜单", "系统控制", "P1001004", true));
            list.Add(BusinessParamEntity.AddCheck(1001000, "启用系统分货管理", "系统控制", "P1001000", false));
            list.Add(BusinessParamEntity.AddCheck(1001069, "启用界面弹框优化", "系统控制", "P1001069", false));
            list.Add(BusinessParamEntity.AddCheck(1001070, "启用数据表格优化", "系统控制", "P1001070", false));
            list.Add(BusinessParamEntity.AddCheck(1001006, "分货允许区域仓向分货仓做需求", "系统控制", "P1001006", false));
            list.Add(BusinessParamEntity.AddCheck(1001007, "二级分货（按款）是否允许分货数超出欠分数", "系统控制", "P1001007", false));
            list.Add(BusinessParamEntity.AddCheck(1001008, "启用新的待办事宜", "系统控制", "P1001008", false));
            // The label states a minimum of twenty minutes, but this call only supplies the
            // default of 20. Nothing in this file clamps a stored value to that minimum.
            list.Add(BusinessParamEntity.AddInt(1001009, "首页小工具刷新时间间隔(分钟,最小20分钟)", "系统控制", "P1001009", 20));
            // Combo entries take a default that should be one of the option values returned by the
            // getter passed next. Here the default is the first option of get1001113, and the last
            // argument is the note text.
            list.Add(BusinessParamEntity.AddCombox(1001113, "首页金额取值", "系统控制", "P1001113", "结算金额", get1001113(), "结算金额"));
            list.Add(BusinessParamEntity.AddCombox(1001114, "首页金额取值主表", "系统控制", "P1001114", "主表", get1001114(), "主表"));
            list.Add(BusinessParamEntity.AddCombox(1001115, "首页目标取值", "系统控制", "P1001115", "店铺销售计划", get1001115(), "店铺销售计划"));
            // The default is the first of the four options from get1001118, while the note text is
            // a different wording.
            list.Add(BusinessParamEntity.AddCombox(1001118, "首页目标取值允许查询选择", "系统控制", "P1001118", "默认", get1001118(), "默认不控制"));
            // AddCheck is also called with a sixth argument, a descriptive note. Switches without
            // it use the shorter overload.
            list.Add(BusinessParamEntity.AddCheck(1001110, "启用消息提醒", "系统控制", "P1001110", false, "消息提醒"));
            list.Add(BusinessParamEntity.AddCheck(1001117, "启用首页投屏报表", "系统控制", "P1001117", false));
            list.Add(BusinessParamEntity.AddCheck(1001047, "启用首页会员积分生日显示", "系统控制", "P1001047", false));
            // The default of 5 matches the five-minute minimum given in the label, which this file
            // does not enforce either.
            list.Add(BusinessParamEntity.AddInt(1001111, "消息提醒刷新时间间隔(分钟,最小5分钟)", "系统控制", "P1001111", 5));
            list.Add(BusinessParamEntity.AddText(1001112, "管易云登录地址", "系统控制", "P1001112", "http://login.guanyierp.com/login"));
            list.Add(BusinessParamEntity.AddCheck(1001013, "启用OMS线上发货退货数据同步", "系统控制", "P1001013", false, "用于欧莎OMS数据对接"));
            // Paired print-format switches with opposite defaults. Copying all print formats is
            // allowed by default (false), while designing system print formats is blocked by
            // default (true). Their notes ask that they stay set in the respective environments so
            // that updates do not overwrite formats.
            list.Add(BusinessParamEntity.AddCheck(1001016, "不允许复制所有打印格式", "系统控制", "P1001016", false, "用于打印格式管理，开发环境请不要取消此开关，以免更新覆盖"));
            list.Add(BusinessParamEntity.AddCheck(1001017, "不允许设计系统打印格式", "系统控制", "P1001017", true, "用于打印格式管理，客户环境请不要取消此开关，以免更新覆盖"));
            list.Add(BusinessParamEntity.AddCheck(1001049, "条码扫描不允许键盘输入，只允许读入扫描枪", "系统控制", "P1001049", false, "启用此项，则条码录入的位置只允许使用扫描枪，不允许键盘输入，针对所有版本有效"));
            // The note gives the unit as milliseconds and a range of 1 to 1000. The default of 500
            // lies inside that range, but the range is not checked here.
            list.Add(BusinessParamEntity.AddInt(1001051, "条码扫描不允许键盘录入灵敏度设置", "系统控制", "P1001051", 500, "单位毫秒，按实际条码扫描枪的灵敏度进行配置值范围（1至1000)。"));
            list.Add(BusinessParamEntity.AddCheck(1001046, "控制单据查询界面，变更条件需手工查询数据", "系统控制", "P1001046", false, "默认是自动查询数据，勾选此项时在变更条件时，需要手工点击查询按钮，才能查询数据。"));
            list.Add(BusinessParamEntity.AddCheck(1001048, "启用消息队列处理业务数据", "系统控制", "P1001048", false, "启用时使用消息队列服务器处理后台业务数据，需要安装消息队列服务。"));
            // An empty default means no help-document address is configured until one is stored.
            list.Add(BusinessParamEntity.AddText(1001055, "设置访问界面帮助文档地址", "系统控制", "P1001055", "", "用于配置界面打开帮助页所使用的URL地址"));
            list.Add(BusinessParamEntity.AddCheck(1001057, "单据编辑界面 [Ctrl+S] 保存明细后，定位到下一个款式", "系统控制", "P1001057", false, "默认保存后定位到款式输入框，启用后，定位到款式明细表格中的下一个款式。"));
            // From here the third argument switches to an interface-configuration group. Entries
            // are grouped only by that string, so the order of calls decides only the order within
            // the returned list.
            list.Add(BusinessParamEntity.AddCheck(1001015, "启用V+发货业务数据回传", "V+接口配置", "P1001015", false, "三淼定制：F100回传V+订单发货/取消/收货状态"));
            // The quantity type offered to external stock queries. The default is the first option
            // of get1001018.
            list.Add(BusinessParamEntity.AddCombox(1001018, "F100库存查询接口数量类型", "V+接口配置", "P1001018", "可配库存", get1001018(), "用于提供给V+等外部调用F100库存查询相关接口.库存数量是按可配或目前库存展示"));
            list.Add(BusinessParamEntity.AddText(1001019, "F100调用V+档案资料接口地址", "V+接口配置", "P1001019", "", "用于F100调用V+档案资料接口同步数据,需要V+提供的完整地址，如http://vmall.example或https://vmall.example"));
            list.Add(BusinessParamEntity.AddText(1001020, "F100调用V+档案资料接口key", "V+接口配置", "P1001020", "YOUR_VPLUS_API_KEY", "用于F100调用V+接口同步数据,需要的key,目前是开放性的key，未做强制校验，此默认值可以通用"));
            // The two order-flow combos choose between a two-step and a one-step document chain.
            // Both default to the two-step first option of their getters.
            list.Add(BusinessParamEntity.AddCombox(1001021, "V+订单生成F100配发单据处理流程", "V+接口配置", "P1001021", "配货单和待捡货发货单", get1001021(), "三淼个性定制V+订单到F100的配发流程是直接生成待捡货的发货单，还是先生成配货单再生成待捡货的发货单"));
            list.Add(BusinessParamEntity.AddCombox(1001022, "V+订单生成F100(跨区)调拨单据处理流程", "V+接口配置", "P1001022", "通知单和调拨单", get1001022(), "三淼个性定制V+订单到F100的(跨区)调拨流程是直接生成(跨区)调拨单，还是先生成(跨区)调拨通知单再生成(跨区)调拨单"));
            list.Add(BusinessParamEntity.AddText(1001023, "F100调用V+BI接口地址", "V+接口配置", "P1001023", "", "用于F100调用V+BI接口同步数据,需要V+提供的完整地址，如http://vbi.example或https://vbi.example"));
            list.Add(BusinessParamEntity.AddText(1001024, "F100调用V+BI接口key", "V+接口配置", "P1001024", "YOUR_VPLUS_API_KEY", "用于F100调用V+接口同步数据,需要的key,目前是开放性的key，未做强制校验，此默认值可以通用"));
            // Document drill-down display switches, both off by default.
            list.Add(BusinessParamEntity.AddCheck(1001001, "单据穿透明细默认尺码多抬头显示", "单据查询", "P1001001", false));
            list.Add(BusinessParamEntity.AddCheck(1001002, "单据穿透明细默认二维数据显示", "单据查询", "P1001002", false));
            // Default query window of 30 days for document searches.
            list.Add(BusinessParamEntity.AddInt(1001005, "默认单据查询天数范围", "单据查询", "P1001005", 30));

            list.Add(BusinessParamEntity.AddCheck(1001014, "业务单据独立控制不限状态", "单据查询", "P1001014", false, "伊香飘影专用,控制所有业务单据.此开关开启后待办事宜穿透的数据将不一致."));
            list.Add(BusinessParamEntity.AddCheck(1001003, "查询报表时隐藏条件对话框", "报表查询", "P1001003", true));
            list.Add(BusinessParamEntity.AddCheck(1001054, "不允许查看停用操作员创建的自定义报表格式", "报表查询", "P1001054", false));
            list.Add(BusinessParamEntity.AddCheck(1001056, "销售报表取分离库数据", "报表查询", "P1001056", false));
            // The enterprise-code group holds three integer counters that all default to 0.
            list.Add(BusinessParamEntity.AddInt(1001010, "企业码设置", "企业码设置", "P1001010", 0));
            list.Add(BusinessParamEntity.AddInt(1001011, "目前最大序号", "企业码设置", "P1001011", 0));
            list.Add(BusinessParamEntity.AddInt(1001012, "支持最大序号", "企业码设置", "P1001012", 0));
            // The note gives an allowed range of 3 to 8 and says out-of-range values fall back to
            // 4. The default here is already 4, and the fallback is not applied in this file.
            list.Add(BusinessParamEntity.AddInt(1001044, "流水码长度", "企业码设置", "P1001044", 4, "设置值范围3-8，超出值范围取4。"));
            // The same label as 1001018 in a different group. Its option getter lists the two
            // values in the opposite order, so here the default is the second option, not the
            // first.
            list.Add(BusinessParamEntity.AddCombox(1001025, "F100库存查询接口数量类型", "Next接口配置", "P1001025", "可配库存", get1001025(), "用于提供给Next等外部调用F100库存查询相关接口.库存数量是按可配展示"));
            // AddFloat with a default of "1". Per the note, 1 means the whole shared stock is
            // uploaded, for example 0.5 would upload half.
            list.Add(BusinessParamEntity.AddFloat(1001042, "F100上传共享库存比例", "Next接口配置", "P1001042", "1", "按比例上传共享库存，1为100%上传"));
            // The note states that SKU shared stock below the configured count is sent as 0. With
            // the default 0 no SKU is affected.
            list.Add(BusinessParamEntity.AddInt(1001158, "SKU共享库存低于X件则传0上去", "Next接口配置", "P1001158", "0", "SKU共享库存低于X件则传0上去"));
            list.Add(BusinessParamEntity.AddText(1001026, "F100调用Next接口地址", "Next接口配置", "P1001026", "", "用于F100调用Next接口同步数据,需要Next提供的完整地址，如http://xxx.com或https://xxx.com"));
            // Three combos that map product attributes to the external major, middle and minor
            // categories. They take identical twelve-value option lists from three separate
            // getters and default to different attributes.
            list.Add(BusinessParamEntity.AddCombox(1001027, "F100商品属性对应Next商品大类", "Next接口配置", "P1001027", "款式大类", get1001027(), "用于F100提供或推送Next商品资料属性映射大类,默认【款式大类】"));
            list.Add(BusinessParamEntity.AddCombox(1001028, "F100商品属性对应Next商品中类", "Next接口配置", "P1001028", "款式小类", get1001028(), "用于F100提供或推送Next商品资料属性映射中类,默认【款式小类】"));
            list.Add(BusinessParamEntity.AddCombox(1001029, "F100商品属性对应Next商品小类", "Next接口配置", "P1001029", "款式布种", get1001029(), "用于F100提供或推送Next商品资料属性映射小类,默认【款式布种】"));
            // Switches for leaving out the middle and minor categories and the image paths in the
            // upload, both off by default.
            list.Add(BusinessParamEntity.AddCheck(1001041, "F100-NEXT的中类小类不上传", "Next接口配置", "P1001041", false));
            list.Add(BusinessParamEntity.AddCheck(1001043, "F100的图片路径不上传到NEXT", "Next接口配置", "P1001043", false));
            // Chooses which store a generated retail document is booked to. The note says the
            // third option makes 1001039 supply the store code, and 1001040 builds on that for
            // returns. The getter offers six options.
            list.Add(BusinessParamEntity.AddCombox(1001038, "F100生成NEXT零售单时线下销售店铺取值", "Next接口配置", "P1001038", "发货店铺", get1001038(), "F100生成NEXT订单销售店铺取值：1.【发货店铺】取全渠道发货单的发货店铺做为F100销售单的店铺。2.【订单店铺】取全渠道订单的店铺。3.【指定仓店】取P1001039设置的仓店"));
            // Only read when 1001038 is set to its third option, per the note. The empty default
            // leaves no store chosen.
            list.Add(BusinessParamEntity.AddText(1001039, "F100生成NEXT零售单时指定线下销售仓店", "Next接口配置", "P1001039", "", "配合参数P1001038使用，当P1001038为【指定仓店】时，F100生成销售单取这里的设置仓店编号"));
            // Used together with 1001038 and 1001039. Per the note, returns are booked to the
            // 1001039 store and then transferred to the store code set here.
            list.Add(BusinessParamEntity.AddText(1001040, "F100生成NEXT退货销售单时指定线下调拨进仓店", "Next接口配置", "P1001040", "", "配合参数P1001038，P1001039使用，当P1001038为【指定仓店】时，F100生成退货销售单店铺取P1001039，然后再由P1001039调拨到P1001040设置的仓店编号"));
            list.Add(BusinessParamEntity.AddText(1001045, "NEXT批发商城订单传输F100时取默认补货仓", "Next接口配置", "P1001045", "", "NEXT批发商城订单传输F100时,F100生成补货单的发货地取值"));
            list.Add(BusinessParamEntity.AddCheck(1001050, "NEXT传输会员到F100覆盖线下推荐人", "Next接口配置", "P1001050", false));
            // Note texts may hold "\r\n" line breaks, which are kept in the entry as they are.
            list.Add(BusinessParamEntity.AddCheck(1001052, "NEXT占用线下指定仓店库存(调拨通知单占用可配)不检查可配库存", "Next接口配置", "P1001052", false, "NEXT调用F100【next.sellcode.stockshare.change NEXT占用/核减线下指定仓店库存】接口生成调拨通知单登帐是否检查可配库存，勾中则不检查，\r\n其他操作生成调拨通知单登帐检查按原有流程处理，跟此控制无关！"));
            list.Add(BusinessParamEntity.AddCheck(1001053, "NEXT传输新增会员到F100会员同步生成批发客户档案", "Next接口配置", "P1001053", false, "NEXT调用F100【next.vip.add.vipadd 注册会员】接口生成会员资料，同步生成批发客户档案资料！"));
            // Chooses the third-party payment provider, with an empty note. The default is the
            // first option of get1001060.
            list.Add(BusinessParamEntity.AddCombox(1001060, "第三方支付接口商", "第三方支付", "P1001060", "求新支付", get1001060(), ""));
            // Payment gateway settings. Identifiers default to empty, the base address 1001065
            // holds a full default address, and 1001066 to 1001068 hold path fragments.
            list.Add(BusinessParamEntity.AddText(1001061, "应用app_id", "MIS工行配置", "P1001061", "", ""));
            list.Add(BusinessParamEntity.AddText(1001062, "商户mer_id", "MIS工行配置", "P1001062", "", ""));
            list.Add(BusinessParamEntity.AddText(1001065, "接口api_url", "MIS工行配置", "P1001065", "https://APIPCS3.dccnet.com.cn.test", ""));
            list.Add(BusinessParamEntity.AddText(1001066, "被扫zf_url", "MIS工行配置", "P1001066", "/api/qrcode/V2/pay", ""));
            list.Add(BusinessParamEntity.AddText(1001067, "被扫状态查询check_url", "MIS工行配置", "P1001067", "/api/qrcode/V2/query", ""));
            list.Add(BusinessParamEntity.AddText(1001068, "退款return_url", "MIS工行配置", "P1001068", "/api/qrcode/V2/reject", ""));
            // Payment endpoint entries whose full default addresses are written directly in the
            // calls, with empty notes.
            list.Add(BusinessParamEntity.AddText(1001030, "用户扫码-支付调用接口", "求新科技配置", "P1001030", "http://api.qiuxin.tech/PayApi/OfflinePay/barcode/", ""));
            list.Add(BusinessParamEntity.AddText(1001031, "用户扫码-支付检查接口", "求新科技配置", "P1001031", "http://api.qiuxin.tech/PayApi/OfflinePay/getOrderStatus/", ""));
            list.Add(BusinessParamEntity.AddText(1001032, "用户扫码-退款调用接口", "求新科技配置", "P1001032", "http://api.qiuxin.tech/PayApi/OfflinePay/refundNoPwd/", ""));
            list.Add(BusinessParamEntity.AddText(1001033, "用户扫码-退款检查接口", "求新科技配置", "P1001033", "http://api.qiuxin.tech/PayApi/OfflinePay/getRefundLog/", ""));
            list.Add(BusinessParamEntity.AddText(1001034, "POS机刷卡-支付调用接口", "求新科技配置", "P1001034", "http://pos.api.qiuxinpay.com/bsapi/pos/push/", ""));
            list.Add(BusinessParamEntity.AddText(1001035, "POS机刷卡-银行卡订单列表接口", "求新科技配置", "P1001035", "http://pos.api.qiuxinpay.com/payapi/bank/order_list/", ""));
            list.Add(BusinessParamEntity.AddText(1001036, "POS机扫码-支付调用接口", "求新科技配置", "P1001036", "http://pos.api.qiuxinpay.com/payapi/pay/qrcode", ""));
            list.Add(BusinessParamEntity.AddText(1001037, "POS机扫码-状态查询接口", "求新科技配置", "P1001037", "http://pos.api.qiuxinpay.com/payapi/pay/query_order", ""));

            // Message-queue group. One master switch plus one switch per message or batch job,
            // each defaulting to false, so nothing is queued unless stored settings enable it.
            list.Add(BusinessParamEntity.AddCheck(1001100, "启用RabbitMQ消息队列", "RabbitMQ消息队列配置", "P1001100", false));
            list.Add(BusinessParamEntity.AddCheck(1001154, "投递-F100零售单变更消息到NEXT", "RabbitMQ消息队列配置", "P1001154", false));
            list.Add(BusinessParamEntity.AddCheck(1001151, "投递-F100颜色变更消息到NEXT", "RabbitMQ消息队列配置", "P1001151", false));
            list.Add(BusinessParamEntity.AddCheck(1001152, "投递-F100尺码变更消息到NEXT", "RabbitMQ消息队列配置", "P1001152", false));
            list.Add(BusinessParamEntity.AddCheck(1001153, "投递-F100尺码组变更消息到NEXT", "RabbitMQ消息队列配置", "P1001153", false));
            list.Add(BusinessParamEntity.AddCheck(1001101, "投递-F100店铺变更消息到NEXT", "RabbitMQ消息队列配置", "P1001101", false));
            list.Add(BusinessParamEntity.AddCheck(1001102, "投递-F100款式变更消息到NEXT", "RabbitMQ消息队列配置", "P1001102", false));
            list.Add(BusinessParamEntity.AddCheck(1001103, "投递-F100导购变更消息到NEXT", "RabbitMQ消息队列配置", "P1001103", false));
            list.Add(BusinessParamEntity.AddCheck(1001104, "投递-F100库存变更消息到NEXT", "RabbitMQ消息队列配置", "P1001104", false));
            list.Add(BusinessParamEntity.AddCheck(1001155, "投递-F100仓位变更消息到NEXT", "RabbitMQ消息队列配置", "P1001155", false));
            list.Add(BusinessParamEntity.AddCheck(1001105, "投递-F100会员变更消息到NEXT", "RabbitMQ消息队列配置", "P1001105", false));
            list.Add(BusinessParamEntity.AddCheck(1001106, "投递-F100会员类型变更消息到NEXT", "RabbitMQ消息队列配置", "P1001106", false));
            list.Add(BusinessParamEntity.AddCheck(1001107, "投递-F100会员券使用变更消息到NEXT", "RabbitMQ消息队列配置", "P1001107", false));
            list.Add(BusinessParamEntity.AddCheck(1001108, "投递-F100共享库存变更消息", "RabbitMQ消息队列配置", "P1001108", false));

            // Batch posting jobs that can be handed to the queue. They are declared in the same
            // group as the change-notification switches above.
            list.Add(BusinessParamEntity.AddCheck(1001109, "投递-F100调拨通知单批量登账", "RabbitMQ消息队列配置", "P1001109", false));
            list.Add(BusinessParamEntity.AddCheck(1001150, "投递-F100配货单批量登账", "RabbitMQ消息队列配置", "P1001150", false));
            // An extra prompt option for batch posting of allocation documents, off by default
            // like the rest of the group.
            list.Add(BusinessParamEntity.AddCheck(1001162, "投递-F100配货单批量登账询问是否通知发货", "RabbitMQ消息队列配置", "P1001162", false));

            list.Add(BusinessParamEntity.AddCheck(1001156, "投递-F100批量参照需求生成配货单", "RabbitMQ消息队列配置", "P1001156", false));
            // Further queued jobs for out-of-stock routing, accounting notifications and template
            // messages, all off by default.
            list.Add(BusinessParamEntity.AddCheck(1001157, "投递-F100缺货订单路由", "RabbitMQ消息队列配置", "P1001157", false));
            list.Add(BusinessParamEntity.AddCheck(1001159, "投递-F100进销存业务变更(登账反登账)通知金蝶对接接口", "RabbitMQ消息队列配置", "P1001159", false));
            list.Add(BusinessParamEntity.AddCheck(1001160, "投递-F100凭证业务变更(登账反登账)通知金蝶对接接口", "RabbitMQ消息队列配置", "P1001160", false));
            list.Add(BusinessParamEntity.AddCheck(1001161, "投递-F100公众号模板消息通知", "RabbitMQ消息队列配置", "P1001161", false));


            // Home-page reminder switches, one per document type that needs approval, all
            // defaulting to false.
            list.Add(BusinessParamEntity.AddCheck(1001201, "捡货单审批提醒", "首页消息提醒配置", "P1001201", false));
            list.Add(BusinessParamEntity.AddCheck(1001202, "仓店调拨通知审批提醒", "首页消息提醒配置", "P1001202", false));
            list.Add(BusinessParamEntity.AddCheck(1001203, "跨区调拨通知审批提醒", "首页消息提醒配置", "P1001203", false));
            list.Add(BusinessParamEntity.AddCheck(1001204, "退货审批单审批提醒", "首页消息提醒配置", "P1001204", false));
            list.Add(BusinessParamEntity.AddCheck(1001205, "库存调整审批提醒", "首页消息提醒配置", "P1001205", false));
            list.Add(BusinessParamEntity.AddCheck(1001206, "款式库存调整批提醒", "首页消息提醒配置", "P1001206", false));
            list.Add(BusinessParamEntity.AddCheck(1001207, "生产制造单审批提醒", "首页消息提醒配置", "P1001207", false));
            list.Add(BusinessParamEntity.AddCheck(1001208, "商品入库单审批提醒", "首页消息提醒配置", "P1001208", false));
            list.Add(BusinessParamEntity.AddCheck(1001209, "商品退厂单审批提醒", "首页消息提醒配置", "P1001209", false));
            list.Add(BusinessParamEntity.AddCheck(1001210, "仓店盘点单审批提醒", "首页消息提醒配置", "P1001210", false));

            // Mini-program BI list limits. Per their notes, the defaults of 500 rows per query and
            // 50 rows per page are the values used when nothing is stored.
            list.Add(BusinessParamEntity.AddInt(1001301, "列表查询-最大查询条数", "小程序智能BI", "P1001301", 500, "默认值为500，PS：列表查询数据默认最多可查询数据500条。"));
            list.Add(BusinessParamEntity.AddInt(1001302, "列表查询-分页每页条数", "小程序智能BI", "P1001302", 50, "默认值为50，PS：列表查询数据每页查询条数50条"));
            list.Add(BusinessParamEntity.AddCheck(1001303, "查询是否排除营运物料", "小程序智能BI", "P1001303", true, "默认启用，排除营运物料"));
            // The option list is built inline here instead of through a private getter. The
            // default "实销" is the second of the two options.
            list.Add(BusinessParamEntity.AddCombox(1001304, "销售查询-金额取值", "小程序智能BI", "P1001304", "实销", new DbArray() { new DbObject("value", "结算"), new DbObject("value", "实销") }, "默认按实销金额查询"));
            // Default true selects the first of the two codes named in the note.
            list.Add(BusinessParamEntity.AddCheck(1001305, "微信客服/企业微信二维码", "小程序智能BI", "P1001305", true, "默认启用，启用则为企业微信二维码，反之为微信客服"));
            list.Add(BusinessParamEntity.AddText(1001306, "企业微信二维码http/https/ip地址", "小程序智能BI", "P1001306", "http://fsales.example/kf.png", ""));
            // Ten date-range options built inline, with the first as default. The note text
            // repeats the amount wording from 1001304.
            list.Add(BusinessParamEntity.AddCombox(1001307, "销售查询-日期筛选取值", "小程序智能BI", "P1001307", "本日", new DbArray() { new DbObject("value", "本日"), new DbObject("value", "本周"), new DbObject("value", "本月"), new DbObject("value", "本季"), new DbObject("value", "本年"), new DbObject("value", "近一周"), new DbObject("value", "近一月"), new DbObject("value", "近三月"), new DbObject("value", "近半年"), new DbObject("value", "近一年") }, "默认按实销金额查询"));

            // Cashier and wholesale mini-program switches, all defaulting to off as their notes
            // state.
            list.Add(BusinessParamEntity.AddCheck(1001308, "购物车界面是否可以修改结算价格", "小程序-收银", "P1001308", false, "默认不启用"));

            list.Add(BusinessParamEntity.AddCheck(1001309, "【专属导购控制】（缺货）补货制单人不是专属导购，不允许提交单据", "小程序-批发", "P1001309", false, "默认不启用"));
            list.Add(BusinessParamEntity.AddCheck(1001310, "【地址控制】（缺货）补货与档案的省市不一致，不允许提交单据", "小程序-批发", "P1001310", false, "默认不启用"));
            list.Add(BusinessParamEntity.AddCheck(1001311, "【地址控制】不允许修改客户往来管理中的地址", "小程序-批发", "P1001311", false, "默认不启用"));
            list.Add(BusinessParamEntity.AddCheck(1001312, "【地址控制】不允许修改物流信息收件区", "小程序-批发", "P1001312", false, "默认不启用"));
            list.Add(BusinessParamEntity.AddCheck(1001313, "是否开启退货模式", "小程序-批发", "P1001313", false, "默认不启用"));
            // Price field shown in stock queries. It has five inline options and defaults to the
            // first, while its note names a different option.
            list.Add(BusinessParamEntity.AddCombox(1001314, "查询库存显示价格字段", "小程序-收银", "P1001314", "销售价",
                    new DbArray() { new DbObject("value", "销售价"), new DbObject("value", "定价"), new DbObject("value", "调价"), new DbObject("value", "定价+调价"), new DbObject("value", "不显示") }, "默认显示定价查询"));
            // Same pattern for stock-count queries with three options, defaulting to the first.
            list.Add(BusinessParamEntity.AddCombox(1001315, "查询盘点显示价格字段", "小程序-收银", "P1001315", "销售价",
                   new DbArray() { new DbObject("value", "销售价"), new DbObject("value", "定价"), new DbObject("value", "不显示") }, "默认显示定价查询"));

            // The note requires the value to be a warehouse code whose category is company main
            // warehouse or company warehouse. This call only stores the default.
            list.Add(BusinessParamEntity.AddText(1001401, "线上指定店铺发货，线下中转仓库配置", "零售缺货流程配置", "P1001401", 1001, "默认值为1001仓，该参数必须填写仓库编号，仓库类别必须为【0、公司总仓】【1、公司仓库】。"));

            // Per the note, true means one clock-in per day and false allows several.
            list.Add(BusinessParamEntity.AddCheck(1001501, "考勤打卡控制当天是否可多次打卡按钮", "考勤配置", "P1001501", true, "默认启用，启用则为当天只能打卡一次，反之为可多次打卡"));

            return list;
        }

        #region GetParameter

        /// <summary>
        /// Option getters all follow the same pattern: a new DbArray filled with DbObjects whose
        /// only field "value" holds the option text. A combo default is meant to equal one of these
        /// strings exactly.
        /// </summary>
        private static DbArray get1001113()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "结算金额"), new DbObject("value", "实销金额") });
            return list;
        }

        private static DbArray get1001114()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "主表"), new DbObject("value", "明细") });
            return list;
        }

        private static DbArray get1001115()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "店铺销售计划"), new DbObject("value", "基础目标") });
            return list;
        }

        private static DbArray get1001118()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "默认"), new DbObject("value", "日"), new DbObject("value", "月"), new DbObject("value", "年") });
            return list;
        }

        /// <summary>
        /// Supplies the two amount sources used by the three joint-operation split combos in
        /// GetP1010. All three default to the first option.
        /// </summary>
        private static DbArray get1010003()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "结算金额"), new DbObject("value", "现价金额") });
            return list;
        }

        /// <summary>
        /// Decimal-place choices for the statement rounding combo 1010009. The values are strings
        /// from "0" to "6", and the default there is the string "2".
        /// </summary>
        private static DbArray get1010009()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "0"), new DbObject("value", "1"), new DbObject("value", "2"), new DbObject("value", "3"), new DbObject("value", "4"), new DbObject("value", "5"),new DbObject("value", "6") });
            return list;
        }

        /// <summary>
        /// Rounding choices for combo 1010010, which defaults to the third option rather than the
        /// first.
        /// </summary>
        private static DbArray get1010010()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "不变"), new DbObject("value", "四舍五入"), new DbObject("value", "只舍不入") });
            return list;
        }

        /// <summary>
        /// Stock quantity types for 1001018, listed with the configured default first.
        /// </summary>
        private static DbArray get1001018()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "可配库存"), new DbObject("value", "目前库存") });
            return list;
        }

        /// <summary>
        /// Document-chain choices for 1001021: two steps first, one step second.
        /// </summary>
        private static DbArray get1001021()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "配货单和待捡货发货单"), new DbObject("value", "仅待捡货发货单") });
            return list;
        }

        /// <summary>
        /// Transfer-chain choices for 1001022, in the same two-step then one-step order.
        /// </summary>
        private static DbArray get1001022()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "通知单和调拨单"), new DbObject("value", "仅调拨单") });
            return list;
        }

        /// <summary>
        /// The same two values as get1001018 in reverse order. A default picked from either list
        /// must match the text exactly, not the position.
        /// </summary>
        private static DbArray get1001025()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "目前库存"), new DbObject("value", "可配库存") });
            return list;
        }

        /// <summary>
        /// This getter and the next two return identical twelve-entry lists. Each combo gets its
        /// own copy, so changing the options of one category mapping means editing only its getter.
        /// </summary>
        private static DbArray get1001027()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[]
            {
                new DbObject("value", "款式年份"),
                new DbObject("value", "款式季节"),
                new DbObject("value", "款式品牌"),
                new DbObject("value", "款式大类"),
                new DbObject("value", "款式小类"),
                new DbObject("value", "款式布种"),
                new DbObject("value", "款式科目"),
                new DbObject("value", "款式种类"),
                new DbObject("value", "款式定位"),
                new DbObject("value", "款式风格"),
                new DbObject("value", "款式波段"),
                new DbObject("value", "销售类型")
            });
            return list;
        }

        private static DbArray get1001028()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[]
            {
                new DbObject("value", "款式年份"),
                new DbObject("value", "款式季节"),
                new DbObject("value", "款式品牌"),
                new DbObject("value", "款式大类"),
                new DbObject("value", "款式小类"),
                new DbObject("value", "款式布种"),
                new DbObject("value", "款式科目"),
                new DbObject("value", "款式种类"),
                new DbObject("value", "款式定位"),
                new DbObject("value", "款式风格"),
                new DbObject("value", "款式波段"),
                new DbObject("value", "销售类型")
            });
            return list;
        }

        private static DbArray get1001029()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[]
            {
                new DbObject("value", "款式年份"),
                new DbObject("value", "款式季节"),
                new DbObject("value", "款式品牌"),
                new DbObject("value", "款式大类"),
                new DbObject("value", "款式小类"),
                new DbObject("value", "款式布种"),
                new DbObject("value", "款式科目"),
                new DbObject("value", "款式种类"),
                new DbObject("value", "款式定位"),
                new DbObject("value", "款式风格"),
                new DbObject("value", "款式波段"),
                new DbObject("value", "销售类型")
            });
            return list;
        }

        /// <summary>
        /// Six store-source choices for 1001038. The note on that entry explains the first three.
        /// </summary>
        private static DbArray get1001038()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[]
            {
                new DbObject("value", "发货店铺"),
                new DbObject("value", "订单店铺"),
                new DbObject("value", "指定仓店"),
                new DbObject("value", "会员所属门店"),
                new DbObject("value", "会员专属导购门店"),
                new DbObject("value", "订单销售导购所属店铺")
                
            });
            return list;
        }

        /// <summary>
        /// Payment provider choices for 1001060.
        /// </summary>
        private static DbArray get1001060()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "求新支付"), new DbObject("value", "MIS工行") });
            return list;
        }
        #endregion

        /// <summary>
        /// Document and archive control parameters. Its groups cover basic archives, detail-entry
        /// rules, operations, reference requirements, store version, receiving, password policy,
        /// lock-account control and selection permissions. Entries are listed roughly by group
        /// rather than by code, so codes are not in ascending order.
        /// </summary>
        public static List<BusinessParamEntity> GetP1002()
        {
            List<BusinessParamEntity> list = new List<BusinessParamEntity>();
            list.Add(BusinessParamEntity.AddCheck(1002007, "营业员编号自动生成", "常规-基础档案控制", "P1002007", false));
            list.Add(BusinessParamEntity.AddCheck(1002009, "停用结算方档案自动停用所属仓店", "常规-基础档案控制", "P1002009", true));

            // Combo with a three-way choice for overwriting bin locations. The default is the
            // first option, and the note repeats the default text.
            list.Add(BusinessParamEntity.AddCombox(1002110, "更新默认款式仓位时覆盖该款式仓位", "常规-基础档案控制", "P1002110", "不覆盖仓位", get1002110(), "不覆盖仓位"));


            list.Add(BusinessParamEntity.AddCheck(1002111, "结算方档案助记码允许重复", "常规-基础档案控制", "P1002111", false, "打开此参数后，结算方助记码可以重复录入"));
            list.Add(BusinessParamEntity.AddCheck(1002112, "隐藏款式档案批量拷贝属性功能", "常规-基础档案控制", "P1002112", false, "默认此功能有效，可以防止误操作替换款式属性。"));
            list.Add(BusinessParamEntity.AddCheck(1002113, "只允许总部查看款式基础信息的产销情况", "常规-基础档案控制", "P1002113", false, "勾选此项后只能总部的用户查看款式基础信息的产销情况。"));
            list.Add(BusinessParamEntity.AddCheck(1002117, "启用款式唯一码", "常规-基础档案控制", "P1002117", false, "启用此开关，将对款式进行唯一码管理，默认按截取位设置自动识别唯一码。"));
            list.Add(BusinessParamEntity.AddCheck(1002050, "识别唯一码但不进行记录与唯一码判断", "常规-基础档案控制", "P1002050", false, "启用此开关，系统自动识别唯一码，但不进行记录与唯一码判断，业务单据可以重复制扫码。"));
            list.Add(BusinessParamEntity.AddCheck(1002118, "款式基础信息中的图片允许下载", "常规-基础档案控制", "P1002118", false, "启用时，在查看款式基础信息中，放大显示的图片允许下载。"));
            // Unlike the settlement-party version 1002111, duplicate mnemonic codes for styles are
            // allowed by default (true).
            list.Add(BusinessParamEntity.AddCheck(1002119, "款式档案助记码允许重复", "常规-基础档案控制", "P1002119", true, "打开此参数后，款式助记码可以重复录入"));

            // Detail rules that stop negative quantities per document type. All default to false
            // except the store stock-count rule 1002114, which defaults to true.
            list.Add(BusinessParamEntity.AddCheck(1002001, "店铺需求单明细不允许录入负数", "常规-单据明细设置", "P1002001", false));
            list.Add(BusinessParamEntity.AddCheck(1002002, "商品配货单明细不允许录入负数", "常规-单据明细设置", "P1002002", false));
            list.Add(BusinessParamEntity.AddCheck(1002003, "同区调拨通知单明细不允许录入负数", "常规-单据明细设置", "P1002003", false));
            list.Add(BusinessParamEntity.AddCheck(1002004, "跨区调拨通知单明细不允许录入负数", "常规-单据明细设置", "P1002004", false));
            list.Add(BusinessParamEntity.AddCheck(1002005, "退货申请单明细不允许录入负数", "常规-单据明细设置", "P1002005", false));
            list.Add(BusinessParamEntity.AddCheck(1002035, "退货审批单明细不允许录入负数", "常规-单据明细设置", "P1002035", false));
            list.Add(BusinessParamEntity.AddCheck(1002036, "退货发货单明细不允许录入负数", "常规-单据明细设置", "P1002036", false));
            // The note says clearing this switch also makes stock-count approval skip the store's
            // zero-stock outbound check.
            list.Add(BusinessParamEntity.AddCheck(1002114, "店铺盘点单明细不允许录入负数", "常规-单据明细设置", "P1002114", true, "默认不允许录入负数，如果取消此项，则审核盘点单不检查店铺【库存为0允许出库】参数。"));
            // Rounding mode for document prices. The default "不变" is the last of the four options
            // from getP1002115, and per the note it leaves prices as they are.
            list.Add(BusinessParamEntity.AddCombox(1002115, "业务单据价格四舍五入方式", "常规-单据明细设置", "P1002115", "不变", getP1002115(), "默认为不变，按系统结算价取值后进行的四舍五入，将反算单据折扣。"));
            // Decimal places used when 1002115 chooses a rounding mode. The note limits it to 1 to
            // 6 and gives 6 as the fallback, which matches the default.
            list.Add(BusinessParamEntity.AddInt(1002116, "业务单据四舍五入保留小数", "常规-单据明细设置", "P1002116", 6, "默认值为6，参数P1002115设置了四舍五入的方式后有效，取值范围为1-6，超出这个范围取默认值。"));
            list.Add(BusinessParamEntity.AddCheck(1002041, "编辑单据明细控制结算价不允许大于现价", "常规-单据明细设置", "P1002041", false, "此参数控制单据明细编辑时，不允许结算价大于现价，默认不控制。"));

            // The "新增" group applies only to manually created documents, as every note here
            // states.
            list.Add(BusinessParamEntity.AddCheck(1002048, "新增退货发货单不允许录入负数", "新增-单据明细设置", "P1002048", false, "此参数只判断手工新增的单据"));
            list.Add(BusinessParamEntity.AddCheck(1002026, "新增调拨发货单不允许录入负数", "新增-单据明细设置", "P1002026", false, "此参数只判断手工新增的单据"));
            list.Add(BusinessParamEntity.AddCheck(1002027, "新增跨区发货单不允许录入负数", "新增-单据明细设置", "P1002027", false, "此参数只判断手工新增的单据"));
            list.Add(BusinessParamEntity.AddCheck(1002028, "新增商品发货单不允许录入负数", "新增-单据明细设置", "P1002028", false, "此参数只判断手工新增的单据"));
            // Both batch-operation switches default off. Their notes warn that batch processing
            // can deadlock the stock table.
            list.Add(BusinessParamEntity.AddCheck(1002006, "启用单据批量操作", "常规-业务单据操作", "P1002006", false, "此功能针对配货单/调拨通知单/界面生效，建议不要启用，会造成库存表死锁，影响整个系统性能。"));
            list.Add(BusinessParamEntity.AddCheck(1002037, "启用批量收银操作", "常规-业务单据操作", "P1002037", false, "此功能针对二维零售单界面生效，建议不要启用，会造成库存表死锁，影响整个系统性能。"));
            list.Add(BusinessParamEntity.AddCheck(1002008, "业务单据Excel导入明细默认取系统价格", "常规-业务单据操作", "P1002008", true));
            list.Add(BusinessParamEntity.AddCheck(1002031, "业务单据Excel导入是否检查重复行数据", "常规-业务单据操作", "P1002031", true, "检查业务单据Excel导入"));
            list.Add(BusinessParamEntity.AddCheck(1002014, "收货时不允许读入发货明细", "常规-业务单据操作", "P1002014", false));
            list.Add(BusinessParamEntity.AddCheck(1002015, "总公司与分公司做单不显示余额", "常规-业务单据操作", "P1002015", false, "值为True时显示为0"));
            // A default of 0 means no limit on the query window, per the note.
            list.Add(BusinessParamEntity.AddInt(1002029, "控制业务单据最大查询天数", "常规-业务单据操作", "P1002029", 0, "默认不控制;用于控制做单界面单据查询,按单据cr_date日期判断."));
            list.Add(BusinessParamEntity.AddCheck(1002030, "单据编辑界面显示店铺款色发退记录", "常规-业务单据操作", "P1002030", false, "默认不显示，此参数对配货单、退货审批单生效."));
            list.Add(BusinessParamEntity.AddCheck(1002033, "单据查询界面启用款式品牌权限查询", "常规-业务单据操作", "P1002033", false, "单据编辑明细，不按品牌权限进行关联，如果单据明细中包含品牌A与品牌B，而用户只有品牌A的权限，那这个单据是可以查询出来，同时会对品牌B的款式进行编辑"));
            list.Add(BusinessParamEntity.AddCheck(1002034, "业务单据审核时自动读入搭配款式", "常规-业务单据操作", "P1002034", false, "默认不读入搭配款"));
            list.Add(BusinessParamEntity.AddCheck(1002042, "配货业务审核时提示单据折扣与金额是否确认", "常规-业务单据操作", "P1002042", false, "默认不显示"));
            list.Add(BusinessParamEntity.AddCheck(1002043, "退货审批审核时提示单据折扣与金额是否确认", "常规-业务单据操作", "P1002043", false, "默认不显示"));
            list.Add(BusinessParamEntity.AddCheck(1002044, "跨区调拨审核时提示单据折扣与金额是否确认", "常规-业务单据操作", "P1002044", false, "默认不显示"));
            list.Add(BusinessParamEntity.AddCheck(1002045, "业务单据审核后不允许编辑物流信息", "常规-业务单据操作", "P1002045", false, "默认可以编辑"));

            // Reference requirements that force shipping documents to be created from a prior
            // document type, all off by default.
            list.Add(BusinessParamEntity.AddCheck(1002010, "商品发货必须参照配货单", "参照-业务单据参照", "P1002010", false));
            list.Add(BusinessParamEntity.AddCheck(1002011, "退货发货必须参照审批单", "参照-业务单据参照", "P1002011", false));
            list.Add(BusinessParamEntity.AddCheck(1002012, "同区调拨发货必须参照通知单", "参照-业务单据参照", "P1002012", false));
            list.Add(BusinessParamEntity.AddCheck(1002013, "跨区调拨发货必须参照通知单", "参照-业务单据参照", "P1002013", false));

            list.Add(BusinessParamEntity.AddCheck(1002017, "允许店铺修改会员密码", "常规-店铺版本设置", "P1002017", false));
            list.Add(BusinessParamEntity.AddCheck(1002023, "店铺不显示款式供应商信息", "常规-店铺版本设置", "P1002023", false, "默认在报表、单据、查询界面显示供应商，否则不显示"));

            // Receiving may exceed the shipped quantity by default for most flows (true).
            // Box-based receiving 1002024 defaults to false, and 1002025 depends on box receiving
            // being allowed, per its note.
            list.Add(BusinessParamEntity.AddCheck(1002018, "商品发货收货允许超出", "常规-收货业务设置", "P1002018", true));
            list.Add(BusinessParamEntity.AddCheck(1002019, "商品合并收货允许超出", "常规-收货业务设置", "P1002019", true));
            list.Add(BusinessParamEntity.AddCheck(1002020, "同区调拨收货允许超出", "常规-收货业务设置", "P1002020", true));
            list.Add(BusinessParamEntity.AddCheck(1002021, "跨区调拨收货允许超出", "常规-收货业务设置", "P1002021", true));
            list.Add(BusinessParamEntity.AddCheck(1002022, "店铺退货收货允许超出", "常规-收货业务设置", "P1002022", true));
            list.Add(BusinessParamEntity.AddCheck(1002024, "仓库发货按箱收货允许超出", "常规-收货业务设置", "P1002024", false));
            list.Add(BusinessParamEntity.AddCheck(1002025, "按箱收货允许修改数量", "常规-收货业务设置", "P1002025", false, "此功能必须启用【商品按箱收货允许超出】，如系统要记录流水码，请不要使用此功能！"));
            list.Add(BusinessParamEntity.AddCheck(1002032, "按箱收货隐藏读入所有箱", "常规-收货业务设置", "P1002032", false, "商品发货按箱收货业务生效，其它收货界面不处理。"));
            list.Add(BusinessParamEntity.AddCheck(1002038, "按箱收货时存在未确认箱则不允许收货", "常规-收货业务设置", "P1002038", false, "商品发货按箱收货业务生效，每箱都需要进行确认，存在未确认则不允许收货，默认不生效。"));

            // Password-policy pair: the switch enables the check and the length sets the minimum.
            // The default length is 0.
            list.Add(BusinessParamEntity.AddCheck(1002039, "密码策略设置-密码安全控制", "常规-系统设置", "P1002039", false, "默认不开启，开启后检查密码安全长度。"));
            list.Add(BusinessParamEntity.AddInt(1002040, "密码策略设置-密码安全长度", "常规-系统设置", "P1002040", 0, "未达到密码安全长度，则会弹出密码设置界面！"));

            // Lock-account exemption for transfer notices. The note lists the menu codes it
            // affects.
            list.Add(BusinessParamEntity.AddCheck(1002046, "同区/跨区调拨通知单不检查收、发货地锁帐控制", "参照-系统锁帐设置", "P1002046", false, "默认不生效，控制总部【1022001、1022002、1024114、1024115】业务菜单。"));

            list.Add(BusinessParamEntity.AddCheck(1002047, "【选择结算方权限】-按属性一级结算方选择，不选中二级结算方", "选择权限设置", "P1002047", false, "默认不选中二级结算方收款凭证！"));
            // An empty default leaves the location service key unset.
            list.Add(BusinessParamEntity.AddText(1002049, "腾讯位置服务Key", "腾讯位置服务", "P1002049", "", ""));

            return list;
        }

        /// <summary>
        /// Rounding options for 1002115. The order differs from get1010010 and adds a fourth choice
        /// that only rounds up.
        /// </summary>
        private static DbArray getP1002115()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "四舍五入"), new DbObject("value", "只舍不入"), new DbObject("value", "只入不舍"), new DbObject("value", "不变") });
            return list;
        }

        /// <summary>
        /// Bin overwrite choices for 1002110, with the non-overwriting option first.
        /// </summary>
        private static DbArray get1002110()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "不覆盖仓位"), new DbObject("value", "覆盖当前仓位"), new DbObject("value", "覆盖所有仓位") });
            return list;
        }

        /// <summary>
        /// Price-source combos for production and purchasing documents in two groups: documents
        /// made by reference (codes 1003002 to 1003008) and newly entered documents (1003001,
        /// 1003011 to 1003016). After them come editing switches and audit checks for arrival and
        /// stock-in quantities.
        /// </summary>
        public static List<BusinessParamEntity> GetP1003()
        {
            List<BusinessParamEntity> list = new List<BusinessParamEntity>();
            // This referenced-document entry takes the five-option list from get1003011, which
            // includes last purchase price, while the other referenced entries below it use
            // get1003002 with four options.
            list.Add(BusinessParamEntity.AddCombox(1003002, "生产制造单结算价取值", "参照-单据价格设置", "P1003002", "取款式现价", get1003011(), "默认款式档案中现价"));
            list.Add(BusinessParamEntity.AddCombox(1003004, "生产裁床单结算价取值", "参照-单据价格设置", "P1003004", "取款式现价", get1003002(), "默认款式档案中现价"));
            list.Add(BusinessParamEntity.AddCombox(1003005, "到货通知单结算价取值", "参照-单据价格设置", "P1003005", "取款式现价", get1003002(), "默认款式档案中现价"));
            list.Add(BusinessParamEntity.AddCombox(1003006, "商品入库单结算价取值", "参照-单据价格设置", "P1003006", "取款式现价", get1003002(), "默认款式档案中现价"));
            // Return-to-factory entries use get1003016, whose six options add two
            // last-purchase-price variants.
            list.Add(BusinessParamEntity.AddCombox(1003007, "退厂通知单结算价取值", "参照-单据价格设置", "P1003007", "取款式现价", get1003016(), "默认款式档案中现价"));
            list.Add(BusinessParamEntity.AddCombox(1003008, "商品退厂单结算价取值", "参照-单据价格设置", "P1003008", "取款式现价", get1003016(), "默认款式档案中现价"));

            // New planning documents use get1003001, which has three options and no option to take
            // the price from a parent document.
            list.Add(BusinessParamEntity.AddCombox(1003001, "商品计划单结算价取值", "新增-单据价格设置", "P1003001", "取款式现价", get1003001(), "默认款式档案中现价"));
            list.Add(BusinessParamEntity.AddCombox(1003011, "生产制造单结算价取值", "新增-单据价格设置", "P1003011", "取款式现价", get1003011(), "默认款式档案中现价"));
            list.Add(BusinessParamEntity.AddCombox(1003012, "生产裁床单结算价取值", "新增-单据价格设置", "P1003012", "取款式现价", get1003002(), "默认款式档案中现价"));
            list.Add(BusinessParamEntity.AddCombox(1003013, "到货通知单结算价取值", "新增-单据价格设置", "P1003013", "取款式现价", get1003002(), "默认款式档案中现价"));
            list.Add(BusinessParamEntity.AddCombox(1003014, "商品入库单结算价取值", "新增-单据价格设置", "P1003014", "取款式现价", get1003002(), "默认款式档案中现价"));
            list.Add(BusinessParamEntity.AddCombox(1003015, "退厂通知单结算价取值", "新增-单据价格设置", "P1003015", "取款式现价", get1003016(), "默认款式档案中现价"));
            list.Add(BusinessParamEntity.AddCombox(1003016, "商品退厂单结算价取值", "新增-单据价格设置", "P1003016", "取款式现价", get1003016(), "默认款式档案中现价"));

            // Editing switches for automatic generation of follow-up documents and permission to
            // change supplier or warehouse on referenced documents. All default to false.
            list.Add(BusinessParamEntity.AddCheck(1003003, "款式供应商与单据不一致时不允许退厂", "通用-单据编辑设置", "P1003003", false, "控制款式供应商与单据不一致不允许审核"));
            list.Add(BusinessParamEntity.AddCheck(1003022, "商品计划单登帐时自动生成生产制造单", "通用-单据编辑设置", "P1003022", false, "默认登帐不自动生成生产制造单，生成单据时会自动审核登帐"));
            list.Add(BusinessParamEntity.AddCheck(1003023, "参照生成的到货通知单允许修改供应商", "通用-单据编辑设置", "P1003023", false, "默认不允许修改供应商"));
            list.Add(BusinessParamEntity.AddCheck(1003009, "到货通知单登帐时自动生成入库单", "通用-单据编辑设置", "P1003009", false, "默认登帐不自动生成入库单"));
            list.Add(BusinessParamEntity.AddCheck(1003010, "退厂通知单登帐时自动生成退厂单", "通用-单据编辑设置", "P1003010", false, "默认登帐不自动生成退厂单"));
            list.Add(BusinessParamEntity.AddCheck(1003017, "生产制造单登账时自动生成到货通知单", "通用-单据编辑设置", "P1003017", false, "默认登账不自动生成到货通知单"));
            list.Add(BusinessParamEntity.AddCheck(1003020, "生产业务参照单据允许修改收货仓库", "通用-单据编辑设置", "P1003020", false, "对生产制造单、生产裁床单、到货通知单、退厂通知单、商品退厂单有效"));
            list.Add(BusinessParamEntity.AddCheck(1003024, "参照到货通知单后不允许跳转到编辑界面", "通用-单据编辑设置", "P1003024", false, "默认生成入库单后跳转到编辑界面，启用此开关，则生成入库单后不跳转，可再次生成入库单。"));
            list.Add(BusinessParamEntity.AddCheck(1003029, "供应商档案界面查询时不关联业务数据权限", "通用-单据编辑设置", "P1003029", false, "默认查询时关联业务数据权限，只对 [1010001 供应商档案] 生效。"));

            // The first of two arrival-quantity checks. It defaults to the first option "不控制",
            // while its note describes a stricter default.
            list.Add(BusinessParamEntity.AddCombox(1003026, "【不存在数据控制】到货通知单数量超出审核检查", "参照-单据审核控制", "P1003026", "不控制", get1003026(), "默认不允许超出上级通知单明细数量"));
            // Defaults to the first option of get1003027, which requires detail quantities not to
            // exceed the notice. The third option turns the check off.
            list.Add(BusinessParamEntity.AddCombox(1003027, "到货通知单数量超出审核检查", "参照-单据审核控制", "P1003027", "明细必须小于或等于通知数量方可审核", get1003027(), "默认不允许超出上级通知单明细数量"));
            // The percentage only takes effect, per the note, when 1003027 is set to its second
            // option and the value is above 0. With a default of 0 over-receipt gets no allowance.
            list.Add(BusinessParamEntity.AddFloat(1003028, "到货通知可超出上级单据比例%", "参照-单据审核控制", "P1003028", 0, "此参数关联【P1003027】设置[明细超出通知数量范围可审核]，同时比例大于0时生效，到货通知、入库同时控制。（ps:为了兼容以前的参数控制，若当前【P1003028】未设置，设置了【P1003021】，则按到货通知单与裁床单进行对比；若【P1003028】设置了，则【P1003201】无效，则按到货通知与制单进行对比。"));
            list.Add(BusinessParamEntity.AddCheck(1003019, "商品入库单无参照不允许审核", "参照-单据审核控制", "P1003019", false, "默认入库单无参照时可以审核"));
            // The stock-in check mirrors 1003027 but uses get1003018, which has only the first two
            // options and no "不控制" choice.
            list.Add(BusinessParamEntity.AddCombox(1003018, "商品入库单数量超出审核检查", "参照-单据审核控制", "P1003018", "明细必须小于或等于通知数量方可审核", get1003018(), "默认不允许超出上级通知单明细数量"));
            // The allowance for 1003018, following the same rule: it applies above 0 when the
            // second option is chosen.
            list.Add(BusinessParamEntity.AddFloat(1003021, "商品入库可超出上级单据比例%", "参照-单据审核控制", "P1003021", 0, "此参数关联【P1003018】设置[明细超出通知数量范围可审核]，同时比例大于0时生效，到货通知、入库同时控制。"));
            list.Add(BusinessParamEntity.AddCheck(1003025, "PDA入库不可超出到货通知明细数量", "参照-单据审核控制", "P1003025", false, "用于控制PDA入库扫描时不允许超出参照到货通知明细，默认允许超出。"));
            return list;
        }

        /// <summary>
        /// Two options for 1003018.
        /// </summary>
        private static DbArray get1003018()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "明细必须小于或等于通知数量方可审核"), new DbObject("value", "明细超出通知数量范围可审核") });
            return list;
        }

        /// <summary>
        /// Three options for 1003027. The extra third option disables the check.
        /// </summary>
        private static DbArray get1003027()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "明细必须小于或等于通知数量方可审核"), new DbObject("value", "明细超出通知数量范围可审核"), new DbObject("value", "不控制") });
            return list;
        }

        /// <summary>
        /// Choices for the missing-data check 1003026, with no control listed first.
        /// </summary>
        private static DbArray get1003026()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] {
                new DbObject("value","不控制"),
                new DbObject("value","按款号控制（不存在）"),
                new DbObject("value","按款色控制（不存在）"),
                new DbObject("value","按款式控制（不存在）")
                                             });
            return list;
        }

        /// <summary>
        /// Three price sources for new planning documents.
        /// </summary>
        private static DbArray get1003001()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "取款式现价"), new DbObject("value", "取款式计划成本"), new DbObject("value", "取款式实际成本") });
            return list;
        }

        /// <summary>
        /// Five price sources. The last takes the last purchase price and uses 0 when there is
        /// none.
        /// </summary>
        private static DbArray get1003011()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "取上级参照单据"), new DbObject("value", "取款式现价"), new DbObject("value", "取款式计划成本"), new DbObject("value", "取款式实际成本"), new DbObject("value", "取最后进货价(无价格取0)") });
            return list;
        }

        /// <summary>
        /// Four price sources used by most production documents.
        /// </summary>
        private static DbArray get1003002()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "取上级参照单据"), new DbObject("value", "取款式现价"), new DbObject("value", "取款式计划成本"), new DbObject("value", "取款式实际成本") });
            return list;
        }

        /// <summary>
        /// Six price sources. The last two differ in what happens when no last purchase price
        /// exists.
        /// </summary>
        private static DbArray get1003016()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "取上级参照单据"), new DbObject("value", "取款式现价"), new DbObject("value", "取款式计划成本"), new DbObject("value", "取款式实际成本"), new DbObject("value", "取最后进货价"), new DbObject("value", "取最后进货价(无价格取实际成本)") });
            return list;
        }

        /// <summary>
        /// Demand, allocation, shipping, balance and goods-distribution parameters. Several notes
        /// state dependencies between entries, for example 1005021 stops applying when 1005005 is
        /// enabled. Those rules are carried out wherever the values are read, not here.
        /// </summary>
        public static List<BusinessParamEntity> GetP1005()
        {
            List<BusinessParamEntity> list = new List<BusinessParamEntity>();
            list.Add(BusinessParamEntity.AddCheck(1005004, "需求配发业务单据发货地不允许选择店铺", "常规-单据控制", "P1005004", false));
            list.Add(BusinessParamEntity.AddCheck(1005020, "需求业务登帐时自动生成配货单", "常规-单据控制", "P1005020", false, "默认不生成，勾选按明细自动生成草稿配货单，注：此操作不会检查库存等操作。"));
            list.Add(BusinessParamEntity.AddCheck(1005008, "参照需求单生成配货单时刷新系统调价或设置的折扣", "常规-单据控制", "P1005008", false, "勾选时,在界面上参照生成配货单,刷新单据价格【调用公共的刷新价格】；"));
            // The note lists three effects and states that 1005005 overrides this switch.
            list.Add(BusinessParamEntity.AddCheck(1005021, "参照需求单生成配货单时价格取款式档案，折扣取需求单据", "常规-单据控制", "P1005021", false, "勾选时在参照生成配货单时\r\n1、价格取款式档案，折扣取需求单据；\r\n2、编辑单据刷新价格不处理；\r\n3、若P1005005该参数启用，则当前参数失效"));
            list.Add(BusinessParamEntity.AddCheck(1005022, "总部配货单界面单据登账后通知发货时，加盟商/代理商不生成发货单据,需在【1021011通知仓库发货】界面发货", "常规-单据控制", "P1005022", false, "该参数只作用于范围：1021001配货单界面"));
            list.Add(BusinessParamEntity.AddCheck(1005005, "参照生成的配货单取系统调价或设置的折扣不取上级单据价格", "常规-单据控制", "P1005005", false, "勾选时参照生成配货单时处理；编辑单据刷新价格会处理；删除款式重新录入款式不处理；"));
            // Defaults to true, which hides the option to overwrite details with packed
            // quantities.
            list.Add(BusinessParamEntity.AddCheck(1005010, "参照生成的捡货单与多人捡货单装箱单隐藏以装箱数覆盖单据明细", "常规-单据控制", "P1005010", true, "参照生成的捡货单与多人捡货单业务控制装箱单是否可以使用装箱数覆盖单据明细功能，默认不可使用"));
            list.Add(BusinessParamEntity.AddCheck(1005006, "启用V+线上发货路由状态控制", "常规-单据控制", "P1005006", false, "用于V+路由生成的发货单状态回写"));
            list.Add(BusinessParamEntity.AddCheck(1005025, "如果款式设置了不可需配发，则款式不允许调拨/需配发", "常规-单据控制", "P1005025", false, "如果款式设置了不可需配发，则款式不允许调拨/需配发"));
            list.Add(BusinessParamEntity.AddCheck(1005026, "如果需求单已经做了智能调配货，则不允许生成参照的配货单", "常规-单据控制", "P1005026", false, "如果需求单已经做了智能调配货，则不允许生成参照的配货单"));
            list.Add(BusinessParamEntity.AddCheck(1005028, "批量参照需求单生成配货单，不限制只能参照自己制单的需求单", "常规-单据控制", "P1005028", false, "配合【常规-单据控制P1001100、P1001156】使用，此参数开启后，则批量参照需求单生成配货单，不限制只能参照自己制单的需求单"));
            list.Add(BusinessParamEntity.AddCheck(1005031, "按合同失效日期控制客户发货与调拨业务不可以审核", "常规-单据控制", "P1005031", false, "发货换货参数 当前时间超过合同失效期时则不允许审核登账,只控制类型为【加盟商】【代理商】的收货地"));
            list.Add(BusinessParamEntity.AddCheck(1005032, "不允许总仓发货到其他公司总仓或仓库", "常规-单据控制", "P1005032", false, "默认是不勾选，勾选后发货单审核时收货地可以选择公司总仓或仓库"));
            // Defaults to true. The note advises keeping it on when goods distribution is enabled.
            list.Add(BusinessParamEntity.AddCheck(1005034, "参照生成的配货单据不允许修改发货地", "常规-单据控制", "P1005034", true, "默认是不允许修改发货地的，启用分货控制建议不要取消此控制。"));
            list.Add(BusinessParamEntity.AddCheck(1005036, "[1021003]捡货业务[取消捡货]后将单据返回白色状态", "常规-单据控制", "P1005036", false, "默认不处理。"));

            list.Add(BusinessParamEntity.AddCheck(1005017, "配货单参照生成后不关闭窗口", "常规-商品配货", "P1005017", false, "默认关闭窗口，用于多次生成配货单后再编辑。"));
            list.Add(BusinessParamEntity.AddCheck(1005029, "配货单参照生成单据，再次打开参照界面时不刷新数据", "常规-商品配货", "P1005029", false, "默认会刷新数据，包括状态等，如果启用，则不进行任何操作，自动返回上次关闭后的状态与已查询的数据。"));
            list.Add(BusinessParamEntity.AddCheck(1005030, "配货单必须参照生成", "常规-商品配货", "P1005030", false, "默认不勾选，勾选后将不能新增配货单，必须参照生成。"));
            list.Add(BusinessParamEntity.AddCheck(1005001, "配货单审核时检查是否超出目标库存", "常规-商品配货", "P1005001", false));
            list.Add(BusinessParamEntity.AddCheck(1005015, "总部配货单登帐后不提示【是否通知仓库捡货】，需要在[1021011通知仓库发货]通知发货", "常规-商品配货", "P1005015", false, "默认提示，同时批量登帐也受此参数控制，只对界面1021001配货单生效。"));
            list.Add(BusinessParamEntity.AddCheck(1005037, "分支下级店铺配货单界面单据登账后不提示[是否通知仓库捡货],需在[3001033下级通知仓库发货]界面通知发货", "常规-商品配货", "P1005037", false, "默认提示，该参数只作用于范围：3001008 下级店铺配货"));
            list.Add(BusinessParamEntity.AddCheck(1005016, "配货单余额不足只提示，可继续审核登帐", "常规-商品配货", "P1005016", false, "默认余额不足不能审核登帐，启用此参数后，配货时只提示不控制。"));
            // Target-stock control mode with an empty note. It defaults to SKU-level control, the
            // first option of get1005002.
            list.Add(BusinessParamEntity.AddCombox(1005002, "店铺目标库存控制方式", "常规-商品配货", "P1005002", "按SKU控制", get1005002(), ""));
            list.Add(BusinessParamEntity.AddCheck(1005024, "审核自动刷新物流信息", "常规-商品配货", "P1005024", false, "默认不勾选，勾选后自动刷新物流信息！"));
            list.Add(BusinessParamEntity.AddCheck(1005035, "配货单参照需求单取档案物流信息", "常规-商品配货", "P1005035", false, "默认不勾选，勾选后刷新物流信息！"));
            list.Add(BusinessParamEntity.AddCheck(1005027, "配货单审核检查需配差异情况", "常规-商品配货", "P1005027", false));

            list.Add(BusinessParamEntity.AddCheck(1005003, "发货单审核时不检查装箱单", "常规-商品发货", "P1005003", false));
            list.Add(BusinessParamEntity.AddCheck(1005019, "捡货单与合并捡货单装箱未确认不允许审核", "常规-商品发货", "P1005019", false, "捡货单与合并捡货单检查装箱单是否确认，如果未确认，则不允许审核，与参数P1005003分开控制。"));
            list.Add(BusinessParamEntity.AddCheck(1005009, "管易发货单提醒", "常规-商品发货", "P1005009", false));
            // Defaults to true, closing allocation documents when shipping is posted. The note
            // treats the two documents as one-to-one.
            list.Add(BusinessParamEntity.AddCheck(1005014, "发货单登帐后自动结案配货单", "常规-商品发货", "P1005014", true, "配货单与发货单一对一关系，反配货单需要先删除发货，默认自动结案配货单"));
            list.Add(BusinessParamEntity.AddCheck(1005018, "发货收货没有扫描不允许确认收货", "常规-商品发货", "P1005018", false, "发货收货扫描数为0不允许点击收货确认"));
            list.Add(BusinessParamEntity.AddCheck(1005023, "发货单收货地需与款式箱档案收货地一致", "常规-商品发货", "P1005023", false, "扫描装箱判断 发货单选择的收货地是否跟款式箱档案里的收货地一致"));


            list.Add(BusinessParamEntity.AddCheck(1005007, "配发货单据金额为零时跳过客户余额检查", "常规-余额控制", "P1005007", false, "默认检查客户余额."));


            // Virtual goods-distribution group. The master switch is off by default, while
            // 1005111, which allows only first-level distribution, defaults to true.
            list.Add(BusinessParamEntity.AddCheck(1005012, "【虚拟分货】启用", "常规-虚拟分货控制", "P1005012", false, "【虚拟分货】是否启用虚拟分货"));
            list.Add(BusinessParamEntity.AddCheck(1005011, "【虚拟分货】二级分货允许超出欠分数", "常规-虚拟分货控制", "P1005011", false, "【虚拟分货】二级分货允许超出欠分数"));
            list.Add(BusinessParamEntity.AddCheck(1005013, "【虚拟分货】二级分货已分包含未登账的配货单数量", "常规-虚拟分货控制", "P1005013", false, "【虚拟分货】二级分货已分包含未登账的配货单数量"));
            list.Add(BusinessParamEntity.AddCheck(1005111, "【虚拟分货】只允许一级分货,不允许二级分货", "常规-虚拟分货控制", "P1005111", true, "只允许一级分货,不允许二级分货"));
            list.Add(BusinessParamEntity.AddCheck(1005112, "【虚拟分货】不允许反登账订货单", "常规-虚拟分货控制", "P1005112", false, "不允许反登账订货单"));
            // Physical distribution may exceed the outstanding quantity when enabled, but per the
            // note still may not exceed the allocatable stock.
            list.Add(BusinessParamEntity.AddCheck(1005033, "【实体分货】分货数允许超出欠分数", "常规-实体分货控制", "P1005033", false, "勾选后，不检查分货是否超出欠分数，但会检查是否可以超出可配数！"));

            return list;
        }

        /// <summary>
        /// Two control modes for 1005002.
        /// </summary>
        private static DbArray get1005002()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "按SKU控制"), new DbObject("value", "按品类控制") });
            return list;
        }

        /// <summary>
        /// Return-flow parameters. Its notes describe a chain: return requests can generate return
        /// approvals (1006001), approvals can post automatically (1006016) and can generate return
        /// shipments (1006002). Per the 1006016 note, if 1006001 is off, 1006016 has no effect, and
        /// then neither does 1006002.
        /// </summary>
        public static List<BusinessParamEntity> GetP1006()
        {
            List<BusinessParamEntity> list = new List<BusinessParamEntity>();
            list.Add(BusinessParamEntity.AddCheck(1006001, "退货申请登帐时自动生成退货审批单", "单据设置", "P1006001", true));
            // Per the note, allowing several approvals per request turns off the automatic
            // generation of 1006001.
            list.Add(BusinessParamEntity.AddCheck(1006006, "退货申请单允许生成多张退货审批单", "单据设置", "P1006006", false, "默认不允许重复生成；启用此开关退货申请自动生成退货审批单失效，需手工参照生成审批单"));
            list.Add(BusinessParamEntity.AddCheck(1006016, "申请单登账后退货审批自动审核登帐", "单据设置", "P1006016", false, "若P1006001未启用，若当前此参数不生效，若当前此参数未启用或不生效，则P1006002也不生效"));
            list.Add(BusinessParamEntity.AddCheck(1006002, "退货审批登帐时自动生成退货发货单", "单据设置", "P1006002", true));
            list.Add(BusinessParamEntity.AddCheck(1006010, "退货审批审核登帐时检查发货目前库存", "单据设置", "P1006010", false, "1023003 退货审批单界面控制，默认不检查，审批单不增减发货地库存，。"));
            list.Add(BusinessParamEntity.AddCheck(1006007, "退货审批允许修改收货地", "单据设置", "P1006007", false, "总部退货审批允许修改收货地，默认不允许修改。"));
            list.Add(BusinessParamEntity.AddCheck(1006011, "退货发货单删除后自动结案申请单和审批单", "单据设置", "P1006011", false));
            list.Add(BusinessParamEntity.AddCheck(1006024, "退货收货单【确认收货】后自动结案申请单和审批单", "单据设置", "P1006024", false));
            list.Add(BusinessParamEntity.AddCheck(1006012, "退货审批参照申请单生成单据后不关闭窗口", "单据设置", "P1006012", false, "启用控制后，参照申请单生成退货审批单后不关闭窗口。"));
            list.Add(BusinessParamEntity.AddCheck(1006015, "退货审批单允许生成多张退货发货单", "单据设置", "P1006015", false, "默认退货审批单不可以生成多张退货发货单，如启用退货控制要注意审批时检查单据金额。"));
            list.Add(BusinessParamEntity.AddCheck(1006013, "退货收货没有扫描不允许确认收货", "单据设置", "P1006013", false, "启用控制后，退货收货必须扫描后才允许确认收货，默认不控制。"));
            // Discount source for return requests. It defaults to the first option of get1006003,
            // which has eleven options and lacks the parent-document choice that the approval and
            // shipment lists include.
            list.Add(BusinessParamEntity.AddCombox(1006003, "退货申请单折扣取值 【作用范围：刷新按钮】", "折扣取值", "P1006003", "取款式折扣", get1006003(), "1、取款式折扣：款式现价1折；\r\n2、取系统折扣：取正常刷价流程（调价 -> 定价 -> 款式发货定价 -> 结算方换货折扣）；\r\n2、作用范围：刷新按钮；\r\n3、新增时取调价、定价、品牌折扣、款式现价；"));
            // The approval and shipment combos default to "取最低发货折扣", the third option in their
            // twelve-option lists, not the first.
            list.Add(BusinessParamEntity.AddCombox(1006004, "退货审批单折扣取值 【作用范围：刷新按钮、参照按钮】", "折扣取值", "P1006004", "取最低发货折扣", get1006004(), "1、取款式折扣：款式现价1折；\r\n2、取系统折扣：取正常刷价流程（调价 -> 定价 -> 款式发货定价 -> 结算方换货折扣）；\r\n2、作用范围：刷新按钮、参照按钮"));
            list.Add(BusinessParamEntity.AddCombox(1006005, "退货发货单折扣取值 【作用范围：刷新按钮、参照按钮、新增录入】", "折扣取值", "P1006005", "取最低发货折扣", get1006005(), "1、取款式折扣：款式现价1折；\r\n2、取系统折扣：取正常刷价流程（调价 -> 定价 -> 款式发货定价 -> 结算方换货折扣）；\r\n2、作用范围：刷新按钮、参照按钮、新增录入"));
            // Per the note, the combined store and settlement-party mode tries the store first and
            // falls back to the settlement party when no data is found.
            list.Add(BusinessParamEntity.AddCombox(1006008, "退货业务最后折扣与最低折扣取值方式", "折扣取值", "P1006008", "按结算方取值", get1006008(), "1、系统默认按结算方取值；\r\n2、按店铺+结算方取值时，先取按店铺取值，若无数据，则按结算方取值；"));

            // Season-based return checks, all off by default. The notes say approval checks them
            // when enabled.
            list.Add(BusinessParamEntity.AddCheck(1006009, "启用季节退货控制", "退货控制", "P1006009", false, "默认不控制；启用此开关退货审批会检查季节退货控制"));
            list.Add(BusinessParamEntity.AddCheck(1006018, "启用年份季节退货控制", "退货控制", "P1006018", false, "默认不控制；启用此开关退货审批会检查年份季节退货控制"));
            list.Add(BusinessParamEntity.AddCheck(1006020, "启用年份季节发货类型退货控制", "退货控制", "P1006020", false, "默认不控制；启用此开关退货审批会检查年份季节发货类型退货控制"));
            list.Add(BusinessParamEntity.AddCheck(1006014, "启用当季跨季退货控制", "退货控制", "P1006014", false, "默认不控制；启用此开关退货审批会检查当季跨季退货控制。\r\n1.退货审批单内 单据类型【换货退货】表示当季 ；【跨季退货】表示跨季；\r\n2.发货单为订货发货的 才计算进总可退金额；\r\n3.只控制加盟的退货 且退货审批单是参照正常退货申请的才控制；\r\n"));
            list.Add(BusinessParamEntity.AddCheck(1006017, "退货数量不能超过该供应商入库数量", "退货控制", "P1006017", false, "启用控制后，退货数量不能超过该供应商入库数量,如有超出弹出界面显示明细"));
            // AddCombox is also called without a note argument. These four restriction combos
            // default to the first option "不控制" of identically built lists.
            list.Add(BusinessParamEntity.AddCombox(1006019, "【退货审批】未发过货的款式不能退货", "退货控制", "P1006019", "不控制", get1006019()));
            list.Add(BusinessParamEntity.AddCombox(1006021, "【退货申请】未发过货的款式不能退货", "退货控制", "P1006021", "不控制", get1006021()));
            list.Add(BusinessParamEntity.AddCombox(1006022, "【退货审批】补过货的款不允许退货", "退货控制", "P1006022", "不控制", get1006022()));
            list.Add(BusinessParamEntity.AddCombox(1006023, "【退货申请】补过货的款不允许退货", "退货控制", "P1006023", "不控制", get1006023()));

            return list;
        }

        /// <summary>
        /// Eleven discount options for return requests.
        /// </summary>
        private static DbArray get1006003()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "取款式折扣"), new DbObject("value", "取最低发货折扣"), new DbObject("value", "取最后发货折扣"), new DbObject("value", "取最小发货价"), new DbObject("value", "取最小发货价(含跨区)"), new DbObject("value", "取最后发货价"), new DbObject("value", "取最后发货价(含跨区)"), new DbObject("value", "取系统折扣"), new DbObject("value", "订货折扣"), new DbObject("value", "补货折扣"), new DbObject("value", "铺货折扣") });
            return list;
        }

        /// <summary>
        /// Twelve options. The second, the parent-document discount, is the entry missing from
        /// get1006003.
        /// </summary>
        private static DbArray get1006004()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "取款式折扣"), new DbObject("value", "取上级单据折扣"), new DbObject("value", "取最低发货折扣"), new DbObject("value", "取最后发货折扣"), new DbObject("value", "取最小发货价"), new DbObject("value", "取最小发货价(含跨区)"), new DbObject("value", "取最后发货价"), new DbObject("value", "取最后发货价(含跨区)"), new DbObject("value", "取系统折扣"), new DbObject("value", "订货折扣"), new DbObject("value", "补货折扣"), new DbObject("value", "铺货折扣") });
            return list;
        }

        /// <summary>
        /// The same twelve options as get1006004, built separately for the shipment combo.
        /// </summary>
        private static DbArray get1006005()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "取款式折扣"), new DbObject("value", "取上级单据折扣"), new DbObject("value", "取最低发货折扣"), new DbObject("value", "取最后发货折扣"), new DbObject("value", "取最小发货价"), new DbObject("value", "取最小发货价(含跨区)"), new DbObject("value", "取最后发货价"), new DbObject("value", "取最后发货价(含跨区)"), new DbObject("value", "取系统折扣"), new DbObject("value", "订货折扣"), new DbObject("value", "补货折扣"), new DbObject("value", "铺货折扣") });
            return list;
        }

        /// <summary>
        /// Two lookup modes for 1006008.
        /// </summary>
        private static DbArray get1006008()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "按结算方取值"), new DbObject("value", "按店铺+结算方取值") });
            return list;
        }

        /// <summary>
        /// This and the next three getters each return the same five restriction modes, so each
        /// combo can be changed on its own.
        /// </summary>
        private static DbArray get1006019()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[]{ new DbObject("value", "不控制"),
                new DbObject("value", "按款式控制"),
                new DbObject("value", "按款色控制"),
                new DbObject("value", "按结算方+款式控制"),
                new DbObject("value", "按结算方+款色控制")
            });
            return list;
        }

        private static DbArray get1006021()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[]{ new DbObject("value", "不控制"),
                new DbObject("value", "按款式控制"),
                new DbObject("value", "按款色控制"),
                new DbObject("value", "按结算方+款式控制"),
                new DbObject("value", "按结算方+款色控制")
            });
            return list;
        }

        private static DbArray get1006022()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[]{ new DbObject("value", "不控制"),
                new DbObject("value", "按款式控制"),
                new DbObject("value", "按款色控制"),
                new DbObject("value", "按结算方+款式控制"),
                new DbObject("value", "按结算方+款色控制")
            });
            return list;
        }

        private static DbArray get1006023()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[]{ new DbObject("value", "不控制"),
                new DbObject("value", "按款式控制"),
                new DbObject("value", "按款色控制"),
                new DbObject("value", "按结算方+款式控制"),
                new DbObject("value", "按结算方+款色控制")
            });
            return list;
        }

        /// <summary>
        /// Transfer parameters for same-area and cross-area transfers. The switches that
        /// auto-generate delivery documents and close notices on posting default to true, while
        /// closing notices on delete defaults to false.
        /// </summary>
        public static List<BusinessParamEntity> GetP1007()
        {
            List<BusinessParamEntity> list = new List<BusinessParamEntity>();
            list.Add(BusinessParamEntity.AddCheck(1007001, "仓店调拨通知单登帐自动生成仓店调拨发货单", "业务单据控制", "P1007001", true));
            list.Add(BusinessParamEntity.AddCheck(1007002, "跨区调拨通知单登帐自动生成跨区调拨发货单", "业务单据控制", "P1007002", true));
            list.Add(BusinessParamEntity.AddCheck(1007003, "跨区调拨通知/发货单，收货方余额不足时不允许审核登帐", "业务单据控制", "P1007003", true));
            // Adds temporary credit to the balance check of 1007003 when enabled. It is off by
            // default while 1007003 itself is on.
            list.Add(BusinessParamEntity.AddCheck(1007012, "跨区调拨通知/发货单，收货方余额不足时参照信誉额度包含临时信誉额度", "业务单据控制", "P1007012", false, "启用跨区调拨通知单与跨区调拨发货单，检查收货方配货/发货临时信誉额度控制。"));
            // Per the note, when enabled only the listed type pairs may transfer to each other.
            list.Add(BusinessParamEntity.AddCheck(1007014, "控制同区调拨业务，只允许仓与仓之间调拨或店铺与店铺之间调拨", "业务单据控制", "P1007014", false, "默认不控制，启用后对同区调拨业务进行处理，[0 1][80 81][90 91]可以相互调拨。"));

            list.Add(BusinessParamEntity.AddCheck(1007005, "删除仓店调拨单发货单自动结案仓店调拨通知单", "删除结案-业务单据控制", "P1007005", false));
            list.Add(BusinessParamEntity.AddCheck(1007006, "删除跨区调拨单发货单自动结案跨区调拨通知单", "删除结案-业务单据控制", "P1007006", false));

            list.Add(BusinessParamEntity.AddCheck(1007010, "登账仓店调拨单发货单自动结案仓店调拨通知单", "登账结案-业务单据控制", "P1007010", true));
            list.Add(BusinessParamEntity.AddCheck(1007011, "登账跨区调拨单发货单自动结案跨区调拨通知单", "登账结案-业务单据控制", "P1007011", true));

            list.Add(BusinessParamEntity.AddCheck(1007007, "跨区调拨业务收发货地不允许选择公司总仓", "业务单据控制", "P1007007", false, "默认允许选择，类型【0 1】总仓或仓库。"));
            list.Add(BusinessParamEntity.AddCheck(1007008, "调拨通知单不允许重复生成调拨发货单", "业务单据控制", "P1007008", false, "默认1张调拨通知单可以生成多张调拨发货单；对同区、跨区调拨有效"));
            list.Add(BusinessParamEntity.AddCheck(1007009, "同区调拨折扣取【1】折", "业务单据控制", "P1007009", false, "作用范围：同区调拨通知单，同区调拨发货单"));
            // Cross-area discount source. It defaults to the second option of get1007013 rather
            // than the first.
            list.Add(BusinessParamEntity.AddCombox(1007013, "跨区调拨通知单-发货换货折扣取值", "折扣取值", "P1007013", "补货折扣", get1007013(), "作用范围：刷新按钮、新增录入、Excel导入"));

            return list;
        }

        /// <summary>
        /// Three discount sources for 1007013.
        /// </summary>
        private static DbArray get1007013()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "订货折扣"), new DbObject("value", "补货折扣"), new DbObject("value", "铺货折扣") });
            return list;
        }

        /// <summary>
        /// Stock-count parameters: two auto-approval switches on by default and one price-source
        /// combo.
        /// </summary>
        public static List<BusinessParamEntity> GetP1008()
        {
            List<BusinessParamEntity> list = new List<BusinessParamEntity>();
            list.Add(BusinessParamEntity.AddCheck(1008001, "合并的盘点单自动进行审核合并的单据", "常规设置", "P1008001", true));
            list.Add(BusinessParamEntity.AddCheck(1008002, "盘点单生成差异时自动审核单据", "常规设置", "P1008002", true));

            // The default is the first option of get1008003. The note names entry, price refresh
            // and import as where it applies.
            list.Add(BusinessParamEntity.AddCombox(1008003, "盘点单结算价取值", "单据价格设置", "P1008003", "款式现价", get1008003(), "1、作用范围：款式录入、刷新价格、Excel导入"));
            return list;
        }

        /// <summary>
        /// Six price sources for stock-count documents.
        /// </summary>
        private static DbArray get1008003()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "款式现价"),
                                  new DbObject("value", "批发现价"),
                                  new DbObject("value", "款式原价"),
                                  new DbObject("value", "批发原价"),
                                  new DbObject("value", "款式实际成本价"),
                                  new DbObject("value", "款式计划成本价")
                                });
            return list;
        }

        /// <summary>
        /// Point-of-sale and member parameters. Cashier entries are grouped by the prefixes in
        /// their labels: order-level sales performance, detail-level performance and control
        /// switches. Several notes state rules between entries, for example that 1009033 stops
        /// working when 1009015 is checked. Those rules are applied where the values are read.
        /// </summary>
        public static List<BusinessParamEntity> GetP1009()
        {
            List<BusinessParamEntity> list = new List<BusinessParamEntity>();
            // Order-level performance settings. 1009005 and 1009022 only matter when 1009006
            // computes performance per whole order, as their notes state.
            list.Add(BusinessParamEntity.AddCheck(1009006, "整单-营业员业绩按整单计算", "收银设置", "P1009006", false, "默认按单据明细计算营业员业绩."));
            list.Add(BusinessParamEntity.AddCheck(1009005, "整单-营业员业绩按实销价计算", "收银设置", "P1009005", false, "默认按结算价计算，需按单计算业绩同时生效"));
            list.Add(BusinessParamEntity.AddCheck(1009022, "整单-按整单计算业绩收银界面不允许选择营业员", "收银设置", "P1009022", false, "需设置营业员业绩按整单计算"));
            list.Add(BusinessParamEntity.AddCheck(1009001, "明细-打开收银界面先选择营业员", "收银设置", "P1009001", false));
            // Detail-level performance settings, which apply when 1009006 is off.
            list.Add(BusinessParamEntity.AddCheck(1009007, "明细-收银完成重新选择营业员", "收银设置", "P1009007", false, "按明细计算营业员业绩时生效"));
            list.Add(BusinessParamEntity.AddCheck(1009030, "明细-可按单设置营业员均摊业绩", "收银设置", "P1009030", false, "衣购思特别设置，按明细计算营业员业绩有效，需要独立的报表查询营业员业绩"));

            list.Add(BusinessParamEntity.AddCheck(1009012, "控制-收银时检查无营业员不允许收银", "收银设置", "P1009012", false, "对前台收银时进行判断，整单或明细都将生效。"));
            list.Add(BusinessParamEntity.AddCheck(1009035, "控制-收银时检查没有录入会员不允许收银", "收银设置", "P1009035", false, "收银时判断，没有录入会员卡号不允许收银。"));
            list.Add(BusinessParamEntity.AddCheck(1009043, "控制-收银扫描时不播放系统声音", "收银设置", "P1009043", false, "默认不控制，播放系统Enter回车确认的声音。"));
            list.Add(BusinessParamEntity.AddCheck(1009002, "控制-不允许店铺整单退货", "收银设置", "P1009002", false));
            list.Add(BusinessParamEntity.AddCheck(1009009, "控制-不允许使用无单退货", "收银设置", "P1009009", false));
            list.Add(BusinessParamEntity.AddCheck(1009013, "控制-允许收银时使用此单不积分", "收银设置", "P1009013", true));
            list.Add(BusinessParamEntity.AddCheck(1009015, "控制-部份退货结算价取原单实销价", "收银设置", "P1009015", false, "部份退货结算价取原单实销价，同时反算折扣"));
            // The note says this and 1009015 must not both be used, and that checking 1009015
            // disables this one.
            list.Add(BusinessParamEntity.AddCheck(1009033, "控制-部份退货同时取原单结算价与实销价【商场结算】", "收银设置", "P1009033", false, "启用商场结算时用，与1009015不可同时使用，如1009015勾选，则此功能自动失效，影响收银结算时应收金额等于实销金额，原收银应收金额等于结算金额。"));
            // Defaults to true, hiding the actual sales amount field on the cashier screen.
            list.Add(BusinessParamEntity.AddCheck(1009036, "控制-隐藏收银界面实销金额字段，如启用了商场结算要注意部份退货实销与结算取值。", "收银设置", "P1009036", true, "默认显示此字段隐藏。"));
            list.Add(BusinessParamEntity.AddCheck(1009042, "控制-整单退货不允许修改退货时间", "收银设置", "P1009042", false, "默认整单退货可以修改退货时间，勾选此参数不允许修改自动当天。"));
            list.Add(BusinessParamEntity.AddCheck(1009065, "控制-部分退货单允许整单退货", "收银设置", "P1009065", false, "默认不允许。"));
            list.Add(BusinessParamEntity.AddCheck(1009016, "控制-收银时检查并提示是否执行会员生日折扣", "收银设置", "P1009016", false, "勾选此项在前台F1收银时检查是否满足生日优惠，活动期间单量大时可关闭此开关"));
            list.Add(BusinessParamEntity.AddCheck(1009066, "控制-收银时检查会员生日折扣品牌权限", "收银设置", "P1009066", false, "勾选此项在前台F1收银时检查款式品牌，是否有生日折扣品牌权限。"));
            list.Add(BusinessParamEntity.AddCheck(1009074, "控制-收银时会员生日是否进行日期转换（农历转换公历）", "收银设置", "P1009074", false, "日期会先转换至今年，然后再进行农历转换成公历。"));
            // Invoice unit-price source. It defaults to the first option of get1009017.
            list.Add(BusinessParamEntity.AddCombox(1009017, "控制-新增一维零售单明细开票单价取值", "收银设置", "P1009017", "取实销价", get1009017(), "默认取实销价"));
            list.Add(BusinessParamEntity.AddCheck(1009024, "控制-收银界面显示会员储值余额", "收银设置", "P1009024", false, "默认不显示储值信息,存在并发问题,余额以收银时最终显示的为准."));
            list.Add(BusinessParamEntity.AddCheck(1009031, "控制-店铺启用折扣券收银", "收银设置", "P1009031", false, "店铺直接收银提示是否可以使用折扣券收银，默认不可以。"));
            list.Add(BusinessParamEntity.AddCheck(1009032, "控制-无库存时一维二维店铺零售单不允许审核登账", "收银设置", "P1009032", false, "false：不控制；ture：控制无库存或库存超出时不允许审核登账一维二维店铺零售单"));
            list.Add(BusinessParamEntity.AddCheck(1009037, "控制-收银结算界面禁止使用退入会员储值功能", "收银设置", "P1009037", false, "默认不控制，勾选时在店铺收银结算界面隐藏退入会员储值功能。"));
            list.Add(BusinessParamEntity.AddCheck(1009038, "控制-收银（无单或有单）退货时不允许添加换货商品", "收银设置", "P1009038", false, "默认不控制，系统默认退货不计算实销，勾选此项明细不允许添加正数商品销售，同时退货商品按收款方式比例计算实销（请慎用）。"));
            list.Add(BusinessParamEntity.AddCheck(1009039, "控制-预售收银后扣减店铺库存", "收银设置", "P1009039", false, "默认不控制，店铺预售收银后生成库存调整单扣减库存，同时判断按店铺参数判断无库存是否可以收银，在预售提货时再反冲库存调整单处理。"));
            list.Add(BusinessParamEntity.AddCheck(1009040, "控制-预售收银自动进行审批", "收银设置", "P1009040", false, "默认不控制，店铺预售收银自动审核，店铺可以在提货界面直接进行提货操作。"));
            list.Add(BusinessParamEntity.AddCheck(1009044, "控制-收银退货优惠券可再次使用", "收银设置", "P1009044", false, "该参数只适用于整单退货！"));
            list.Add(BusinessParamEntity.AddCheck(1009045, "控制-收银前弹出销售类型选择", "收银设置", "P1009045", false, "默认不控制，店铺收银前会弹出销售类型选择"));
            list.Add(BusinessParamEntity.AddCheck(1009084, "控制-销售类型为空时不允许收银", "收银设置", "P1009084", false, "默认不控制，未选择销售类型时，则不允许收银"));
            list.Add(BusinessParamEntity.AddCheck(1009085, "控制-收银结算虚销金额设置为空", "收银设置", "P1009085", false, "默认取现价金额，启用此开关时，虚销金额则为空"));
            list.Add(BusinessParamEntity.AddCheck(1009046, "控制-无单或部分退货允许过店铺参数-四舍五入控制", "收银设置", "P1009046", false, "默认不允许，该参数开启可能会导致部分退货，多退钱或者退少钱，请慎重考虑开启！"));
            list.Add(BusinessParamEntity.AddCheck(1009047, "控制-使用券支付时不允许选择券", "收银设置", "P1009047", false, "默认不控制，控制不显示选择券控制，只允许录入或扫描券号。"));
            list.Add(BusinessParamEntity.AddCheck(1009049, "控制-店铺收银没有录入会员不允许使用订金支付，同时控制只允许使用自己的订金单支付", "收银设置", "P1009049", false, "默认不控制，在收银结算时无会员，不允许使用订金支付功能，同时控制录入了会员后只允许使用自己的订金单支付。"));
            list.Add(BusinessParamEntity.AddCheck(1009081, "控制-收银时使用订金是否可以跨店使用", "收银设置", "P1009081", false, "默认不开启"));
            list.Add(BusinessParamEntity.AddCheck(1009050, "控制-不在本店购买的商品不允许按单退换货", "收银设置", "P1009050", false, "默认不控制，本店销售单不允许在其他店铺进行退货、换货"));
            list.Add(BusinessParamEntity.AddCheck(1009051, "控制-会员储值支付与订金支付时不允许使用密码验证", "收银设置", "P1009051", false, "默认使用验证码与密码验证，启用此开关，只允许使用验证码验证。"));
            list.Add(BusinessParamEntity.AddCheck(1009053, "控制-店铺收银使用积分抵扣必须进行验证后才能抵扣", "收银设置", "P1009053", false, "默认使用验证码与密码验证，启用此开关积分抵扣时需要进行会员验证。"));
            list.Add(BusinessParamEntity.AddCheck(1009056, "控制-店铺收银会员使用券支付时必须进行验证", "收银设置", "P1009056", false, "默认不进行控制，启用此开关后会员使用券支付需要进行会员验证。"));
            list.Add(BusinessParamEntity.AddCheck(1009054, "控制-店铺收银使用优惠券次数控制", "收银设置", "P1009054", false, "POS收银一次只能用一张优惠券"));
            list.Add(BusinessParamEntity.AddCheck(1009055, "控制-店铺收银控制积分不能为负不允许收银", "收银设置", "P1009055", false, "当退货时（部分退货、整单退货、无单退货）需退积分不能超过当前积分余额\r\n提示：收银时，结算金额大于等于0不受该参数控制！"));
            // Minimum-discount control with an inline list of two options, defaulting to the
            // first.
            list.Add(BusinessParamEntity.AddCombox(1009057, "控制-店铺收银最低折扣控制", "收银设置", "P1009057", "按折扣", new DbArray() { new DbObject("value", "按折扣"), new DbObject("value", "按结算价") }, "默认按折扣"));
            list.Add(BusinessParamEntity.AddCheck(1009058, "控制-控制收款金额必须等于应收金额", "收银设置", "P1009058", false, "默认不启用参数，用于控制收款方式中现金金额的正负数计算规则。"));

            // Coupon redemption mode with three inline options, defaulting to the first ("不控制").
            list.Add(BusinessParamEntity.AddCombox(1009059, "控制-店铺收银时核销券的方式", "收银设置", "P1009059", "不控制", new DbArray() { new DbObject("value", "不控制"), new DbObject("value", "使用系统券号"), new DbObject("value", "使用券号") }, "默认不进行控制，现金券、抵值券、折扣券在线下门店使用时进行判断。"));
            // The note gives an example: coupons needing 500 and 1000 used together require a
            // total of 1500.
            list.Add(BusinessParamEntity.AddCheck(1009075, "控制-控制优惠券叠加使用按满金额累加判断", "收银设置", "P1009075", false, "默认不进行控制，如券1满500可用，券2满1000可用，同时命名用券1与券2时，则判断金额满1500可用。"));
            list.Add(BusinessParamEntity.AddCheck(1009078, "控制-店铺[F2]快速收银执行会员折扣", "收银设置", "P1009078", false, "默认不进行控制，启用此开关后，录入会员则会执行会员折扣，顺序为：调价--会员折扣--折扣券。"));
            // Rounding-off range bounds as floats, both 0 by default. Per the notes, 0 leaves the
            // system's default rounding behaviour in place.
            list.Add(BusinessParamEntity.AddFloat(1009087, "控制-店铺收银时允许抹零最小金额范围", "收银设置", "P1009087", 0, "默认控制只允许抹零小数部分，范围值同时为0时，按系统默认设置处理。"));
            list.Add(BusinessParamEntity.AddFloat(1009088, "控制-店铺收银时允许抹零最大金额范围", "收银设置", "P1009088", 0, "默认控制只允许抹零小数部分，范围值为0时，按系统默认设置处理。"));
            list.Add(BusinessParamEntity.AddCheck(1009089, "控制-店铺收银时按款式控制赠送款范围", "收银设置", "P1009089", false, "默认不控制，所有款式可以赠送，启用后，按款式控制赠送范围。"));

            list.Add(BusinessParamEntity.AddCheck(1009004, "不允许店铺给会员手工充值", "会员设置", "P1009004", false));
            list.Add(BusinessParamEntity.AddCheck(1009010, "会员使用储值支付必须验证", "会员设置", "P1009010", false));
            // Defaults to true, requiring verification for top-ups and reversals in stores.
            list.Add(BusinessParamEntity.AddCheck(1009027, "会员在店铺充值或反充值时必须验证", "会员设置", "P1009027", true));
            list.Add(BusinessParamEntity.AddCheck(1009025, "会员充值时允许店铺手工修改赠送金额", "会员设置", "P1009025", false, "无充值方案时有效，赠送金额不允许大于充值金额,默认不允许修改。"));
            list.Add(BusinessParamEntity.AddCheck(1009052, "会员新增订金单时需进行密码或验证码校验", "会员设置", "P1009052", false, "默认不需要进行验证，控制店铺在录入订金时，会员须进行密码或验证码校验。"));
            list.Add(BusinessParamEntity.AddCheck(1009083, "会员使用订金支付时需要密码或验证码校验", "会员设置", "P1009083", false, "默认不需要进行验证，控制收银结算使用订金支付时，须进行密码或验证码校验。"));
            list.Add(BusinessParamEntity.AddCheck(1009028, "允许停用会员顾客档案", "会员设置", "P1009028", false, "允许总部与店铺停用会员档案；停用终端店铺不允许使用会员卡；"));
            list.Add(BusinessParamEntity.AddCheck(1009034, "不允许店铺注册会员", "会员设置", "P1009034", false, "禁止终端店铺注册会员，引导线上注册。"));
            // The verification code lifetime defaults to 5 and is given in minutes by its note.
            list.Add(BusinessParamEntity.AddInt(1009064, "发送短信验证码失效时间", "会员设置", "P1009064", 5, "默认时间5分钟"));
            // AddDate is given a DateTime parsed from a string here, while the interface entries
            // further down pass date strings directly.
            list.Add(BusinessParamEntity.AddDate(1009076, "店铺会员注册生日有效开始日期", "会员设置", "P1009076", DateTime.Parse("1900-01-01"), "只对前台店铺端生效，用于会员注册时生日有效开始日期"));
            list.Add(BusinessParamEntity.AddDate(1009077, "店铺会员注册生日有效结束日期", "会员设置", "P1009077", DateTime.Parse("2099-01-01"), "只对前台店铺端生效，用于会员注册时生日有效结束日期"));
            list.Add(BusinessParamEntity.AddCheck(1009079, "执行会员生日优惠时需进行短信验证", "会员设置", "P1009079", false, "默认不需要验证，在店铺收银时进行处理。"));
            list.Add(BusinessParamEntity.AddCheck(1009082, "发送短信后，校验验证码后，不清除验证码缓存。", "会员设置", "P1009082", false, "默认不开启，开启后，校验验证码不清除缓存数据，可以在有效时间内重复使用！"));

            list.Add(BusinessParamEntity.AddCheck(1009011, "控制输入目标的金额", "营业员目标设置", "P1009011", false, "false：不控制输入的目标金额；ture：控制输入目标金额不能大于当前目标金额"));

            list.Add(BusinessParamEntity.AddCheck(1009014, "日结单查询营业员业绩按单查询", "日结单设置", "P1009014", false, "false：按明细查询；ture：按单查询"));
            list.Add(BusinessParamEntity.AddCheck(1009029, "日结单提醒", "日结单设置", "P1009029", false, "勾选：提醒；不勾选：不提醒"));

            list.Add(BusinessParamEntity.AddCheck(1009018, "不显示店铺智能补货界面补货仓库存", "其它设置", "P1009018", false, "默认显示补货仓库存"));
            list.Add(BusinessParamEntity.AddCheck(1009020, "一维销售单录入界面显示特批人字段", "其它设置", "P1009020", false, "默认不显示特批人字段"));
            list.Add(BusinessParamEntity.AddCheck(1009041, "二维销售单录入界面营业员允许为空", "其它设置", "P1009041", false, "控制在二维销售单录入界面添加的单据，允许营业员为空，店铺销售收银生成的单据不受此参数控制。"));
            list.Add(BusinessParamEntity.AddCheck(1009023, "向上级补货显示发货地库存", "其它设置", "P1009023", false, "默认不显示，后期再统一完善个性参数."));
            list.Add(BusinessParamEntity.AddCheck(1009026, "营业员档案不显示离职状态", "其它设置", "P1009026", false, "默认显示，只对界面【1010017 营业员档案】有效。"));
            list.Add(BusinessParamEntity.AddCheck(1009048, "使用过【券】【积分抵扣】的零售单不允许使用换货功能", "其它设置", "P1009048", false, "默认不启用。"));
            list.Add(BusinessParamEntity.AddCheck(1009062, "控制-隐藏产品维修登记页面本地维修按钮，如启用了按钮隐藏。", "其它设置", "P1009062", false, "默认显示此按钮显示。"));
            list.Add(BusinessParamEntity.AddCheck(1009063, "消息提醒缺货订单-店铺发货", "其它设置", "P1009063", false, "默认不启用。"));
            list.Add(BusinessParamEntity.AddCheck(1009067, "已退货、换货单据不允许反登账", "其它设置", "P1009067", false, "已退货、换货、部分退货单据不允许反登账。"));
            // Report permission mode. It defaults to the first option of get1009068, and the note
            // lists the permissions it requires.
            list.Add(BusinessParamEntity.AddCombox(1009068, "其他店铺销售报表查询权限", "其它设置", "P1009068", "不控制", get1009068(), "控制:业务数据权限里 结算方查看库存权限、收货方的使用权限都要勾选 "));
            list.Add(BusinessParamEntity.AddCheck(1009069, "消息提醒还货单-借货还货", "其它设置", "P1009069", false, "默认不启用。"));
            // The default of 500 limits how many styles the replenishment screen may query, per
            // the note.
            list.Add(BusinessParamEntity.AddInt(1009070, "店铺智能补货选款控制", "其它设置", "P1009070", 500, "默认控制查询多少款数，如:500 只允许查500个款"));
            list.Add(BusinessParamEntity.AddCheck(1009071, "门店借货-缺货路由单据收货确认自动挂单", "其它设置", "P1009071", false, "涉及发货单、仓店调拨、跨区调拨的收货确认"));
            list.Add(BusinessParamEntity.AddCheck(1009072, "营业员手机号不允许重复", "其它设置", "P1009072", false, "同一店铺的营业员手机号不允许重复"));
            // Defaults to true. The note says it has no effect under whole-order performance, and
            // that replacing a salesperson replaces all detail salespersons.
            list.Add(BusinessParamEntity.AddCheck(1009073, "店铺收银后可以修改明细营业员", "其它设置", "P1009073", true, "如设置整单业绩计算则无效，只能选择单个营业员替换明细，如单据明细营业员存在多个，则替换所有，默认显示。"));
            // Per the note, enabling it adds stock quantity ahead of distance and level in the
            // routing sort.
            list.Add(BusinessParamEntity.AddCheck(1009080, "全渠道路由按库存数量排序路由", "其它设置", "P1009080", false, "默认不开启，默认【距离+等级】排序，开启后按【库存+距离+等级】排序,（PS：如果多条明细路由，则按库存之和排序）"));

            return list;
        }

        /// <summary>
        /// Two unit-price sources for 1009017.
        /// </summary>
        private static DbArray get1009017()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "取实销价"), new DbObject("value", "取结算价") });
            return list;
        }

        /// <summary>
        /// Two permission modes for 1009068.
        /// </summary>
        private static DbArray get1009068()
        {
            DbArray list = new DbArray();
            list.AddRange(new DbObject[] { new DbObject("value", "不控制"), new DbObject("value", "相关权限控制") });
            return list;
        }

        /// <summary>
        /// Finance parameters: voucher checks, statement rounding, joint-operation settlement
        /// amount sources and statement export options.
        /// </summary>
        public static List<BusinessParamEntity> GetP1010()
        {
            List<BusinessParamEntity> list = new List<BusinessParamEntity>();
            list.Add(BusinessParamEntity.AddCheck(1010001, "财务凭证审核时检查余额", "基本设置", "P1010001", false));
            // Defaults to true, blocking reversal of posted vouchers. The note advises against
            // turning it off.
            list.Add(BusinessParamEntity.AddCheck(1010002, "财务凭证不允许反登帐", "基本设置", "P1010002", true, "建议不要取消此开关，涉及客户余额检查问题，请慎重使用，凭证出问题请冲帐处理！"));
            list.Add(BusinessParamEntity.AddCheck(1010007, "总部可查看二级结算方收款凭证", "基本设置", "P1010007", false, "默认不可以查看二级结算方收款凭证！"));
            list.Add(BusinessParamEntity.AddCheck(1010008, "审批配货临时信誉额度时默认不勾选更新发货临时信誉额度", "基本设置", "P1010008", false, "控制1081041 审批临时信誉额度配货临时信誉额度审批选项。"));
            // The default is the string "2", which must match a value of get1010009 because those
            // options are strings, not numbers.
            list.Add(BusinessParamEntity.AddCombox(1010009, "菜单1081010结算方对账单保留小数位", "基本设置", "P1010009", "2", get1010009(), "默认取2位小数"));
            // Uses get1010010. The default "只舍不入" is its third option.
            list.Add(BusinessParamEntity.AddCombox(1010010, "菜单1081010结算方对账单取值方式", "基本设置", "P1010010", "只舍不入", get1010010(), "默认取值方式为只舍不入。"));

            // Three split-settlement combos share get1010003, each with its own fresh copy, and
            // all default to its first option.
            list.Add(BusinessParamEntity.AddCombox(1010003, "新旧款分成-金额取值", "联营对账设置", "P1010003", "结算金额", get1010003(), "结算金额"));
            list.Add(BusinessParamEntity.AddCombox(1010004, "折扣范围分成-金额取值", "联营对账设置", "P1010004", "结算金额", get1010003(), "结算金额"));
            list.Add(BusinessParamEntity.AddCombox(1010005, "结算方款式分成-金额取值", "联营对账设置", "P1010005", "结算金额", get1010003(), "结算金额"));
            list.Add(BusinessParamEntity.AddCheck(1010006, "允许零售结算单生成结算方收款凭证", "联营对账设置", "P1010006", false, "勾选之后则允许生成结算方收款凭证"));

            // Statement options added as switches, both off by default.
            list.Add(BusinessParamEntity.AddCheck(1010011, "导出默认打包成ZIP压缩包格式", "结算方对账单设置", "P1010011", false, "默认不开启"));
            list.Add(BusinessParamEntity.AddCheck(1010012, "收款凭证控制主单收款人等信息必填", "结算方对账单设置", "P1010012", false, "默认不开启"));


            return list;
        }

        /// <summary>
        /// Returns a new empty list. GetParams still calls it, and it contributes no defaults.
        /// </summary>
        public static List<BusinessParamEntity> GetP1011()
        {
            List<BusinessParamEntity> list = new List<BusinessParamEntity>();
            return list;
        }

        /// <summary>
        /// Member parameters. The list variable is named item but holds all five entries.
        /// </summary>
        public static List<BusinessParamEntity> GetP1012()
        {
            List<BusinessParamEntity> item = new List<BusinessParamEntity>();
            item.Add(BusinessParamEntity.AddCheck(1012001, "店铺不允许修改会员专属导购", "基本设置", "P1012001", false, "默认店铺用户允许修改会员资料中的专属导购"));
            item.Add(BusinessParamEntity.AddCheck(1012003, "后台不允许修改会员专属导购", "基本设置", "P1012003", false, "默认总部用户允许修改会员资料中的专属导购"));
            // An empty default means no export password, as the note states.
            item.Add(BusinessParamEntity.AddText(1012002, "查询VIP相关报表导出Excel密码", "基本设置", "P1012002", "", "默认无密码，此处设置相关的查询会员的报表在导出Excel时需要输入密码。"));
            item.Add(BusinessParamEntity.AddCheck(1012004, "会员短信发送使用独立的短信接收手机号码", "基本设置", "P1012004", false, "无设置时，使用会员表中的默认的手机号码字段"));
            item.Add(BusinessParamEntity.AddCheck(1012005, "会员资料手机号码限制为11位", "基本设置", "P1012005", false, "控制会员资料手机号码必须为11位"));
            return item;
        }

        /// <summary>
        /// Customer-specific and third-party interface parameters built like the other lists.
        /// GetParams does not merge this list, so its defaults are not part of that object and are
        /// only available by calling this method.
        /// </summary>
        public static List<BusinessParamEntity> GetP1022()
        {
            List<BusinessParamEntity> list = new List<BusinessParamEntity>();
            list.Add(BusinessParamEntity.AddCheck(1022001, "调拨通知单无单据类型与调入类型不允许审核", "客户个性定制参数", "P1022001", false, "此参数控制同区或跨区调拨通知单。"));
            list.Add(BusinessParamEntity.AddCheck(1022002, "同区调拨发货单无单据类型与调入类型不允许审核", "客户个性定制参数", "P1022002", false));

            list.Add(BusinessParamEntity.AddCheck(1022004, "跨区调拨发货单无单据类型与调入类型不允许审核", "客户个性定制参数", "P1022004", false));
            list.Add(BusinessParamEntity.AddCheck(1022005, "单据查询界面显示克重字段", "客户个性定制参数", "P1022005", false));
            list.Add(BusinessParamEntity.AddCheck(1022006, "加盟正常退货申请不允许超出客户的订货发货明细", "客户个性定制参数", "P1022006", false, "此参数只检查总部用户，按结算方检查"));
            // The note limits the check to franchise returns, per SKU without regard to quantity,
            // and per store.
            list.Add(BusinessParamEntity.AddCheck(1022009, "设置没发过货的款式不允许退货", "客户个性定制参数", "P1022009", false, "1.只控制加盟的正常退货申请和退货发货\r\n2.控制到具体明细SKU，不考虑数量\r\n3.按店控制"));
            list.Add(BusinessParamEntity.AddCheck(1022007, "设置合并捡货推送成通分拣", "客户个性定制参数", "P1022007", false, "衣购思订制"));
            // Per the note, a value at or below 0 keeps the system's own record limit. The default
            // is 0.
            list.Add(BusinessParamEntity.AddInt(1022008, "设置捡货单界面显示记录数", "客户个性定制参数", "P1022008", 0, "总部捡货单界面有效，设置小于或等于零，则按系统控制。"));
            // The note gives an example of how the generated item code is put together from brand,
            // style, colour and size.
            list.Add(BusinessParamEntity.AddCheck(1022010, "款式档案导入按品牌生成款式资料", "客户个性定制参数", "P1022010", false, "【依可订制】\r\n例如：品牌：10，款式编号：8111201，颜色：C01，尺码：S   对应的货号：10-811120110-C0110-S;\r\n提示：导入的款式自动启用并生成货号"));

            list.Add(BusinessParamEntity.AddCheck(1022011, "销售收银是否取经管款色调价", "客户个性定制参数", "P1022011", false, "【爱特爱订制】\r\n销售收银是否取经管款色调价"));
            list.Add(BusinessParamEntity.AddCheck(1022012, "店铺上传零售单到指定FTP目录", "客户个性定制参数", "P1022012", false, "【蓝岛订制】"));

            list.Add(BusinessParamEntity.AddCheck(1022013, "促销方案按尾数选款", "客户个性定制参数", "P1022013", false, "【客户个性定制参数】"));
            // Short-message platform settings. The account fields default to empty.
            list.Add(BusinessParamEntity.AddText(1022014, "蓝岛发送验证码自定义后缀内容", "客户个性定制参数", "P1022014", "", ""));
            list.Add(BusinessParamEntity.AddText(1022015, "悦信无线短信平台云地址", "第三方短信平台配置", "P1022015", "http://mt.yusms.com/receive.do", "第三方短信平台悦信无线地址配置"));
            list.Add(BusinessParamEntity.AddText(1022016, "悦信无线短信平台帐号", "第三方短信平台配置", "P1022016", "", "第三方短信平台悦信无线地址配置"));
            list.Add(BusinessParamEntity.AddText(1022017, "悦信无线短信平台密码", "第三方短信平台配置", "P1022017", "", "第三方短信平台悦信无线地址配置"));
            list.Add(BusinessParamEntity.AddText(1022018, "悦信无线短信公司签名", "第三方短信平台配置", "P1022018", "", "第三方短信平台悦信无线地址配置"));

            // Order-platform interface settings: address, partner id, token and key, plus a push
            // switch that is off by default.
            list.Add(BusinessParamEntity.AddText(1022051, "聚水潭接口地址", "聚水潭接口配置", "P1022051", "", "用于接口同步数据,需要聚水潭提供的完整地址，测试环境https://c.jushuitan.com/api/open/query.aspx 正式环境https://open.erp321.com/api/open/query.aspx"));
            list.Add(BusinessParamEntity.AddText(1022052, "聚水潭接口partnerid", "聚水潭接口配置", "P1022052", "123434", "合作方编号"));
            list.Add(BusinessParamEntity.AddText(1022053, "聚水潭接口token", "聚水潭接口配置", "P1022053", "3232321321321", "用于F100调用聚水潭接口同步数据,需要的token"));
            list.Add(BusinessParamEntity.AddText(1022054, "聚水潭接口key", "聚水潭接口配置", "P1022054", "232", "用于F100调用聚水潭接口同步数据,需要的key"));
            list.Add(BusinessParamEntity.AddCheck(1022055, "单据是否推送聚水潭", "聚水潭接口配置", "P1022055", false, "用于F100调用聚水潭接口同步数据"));

            // Per the note, when checked the wholesale price is the current price times the
            // customer's wholesale discount.
            list.Add(BusinessParamEntity.AddCheck(1022056, "批发价格取值", "IPAD批发配置", "P1022056", false, "选中时，批发价格取值为 现价 * 批发折扣（批发折扣取批发客户档案的批发折扣） "));
            // The float default is the string "0.45". The note says empty, above 1 or at most 0
            // fall back to 0.45, which the reader of the value must apply.
            list.Add(BusinessParamEntity.AddFloat(1022082, "批发价格默认折扣", "IPAD批发配置", "P1022082", "0.45", "默认为空，【为空】【大于1】【小于等于0】则取值0.45折"));
            // Automation chain for tablet wholesale: demand to allocation, allocation
            // auto-posting, allocation to shipment. Each step is off by default.
            list.Add(BusinessParamEntity.AddCheck(1022059, "需求单登帐时自动生成配货单", "IPAD批发配置", "P1022059", false, "默认不生成，默认按可配库存生成明细。"));
            list.Add(BusinessParamEntity.AddCheck(1022060, "配货单自动审核登帐", "IPAD批发配置", "P1022060", false, "默认不生成。"));
            list.Add(BusinessParamEntity.AddCheck(1022061, "配货单登帐时自动生成发货单", "IPAD批发配置", "P1022061", false, "默认不生成。"));

            list.Add(BusinessParamEntity.AddCheck(1022058, "上传零售单到NEXT排除物料款", "NEXT配置", "P1022058", false, "选中时，如果明细存在物料款则此零售单不上传 "));
            list.Add(BusinessParamEntity.AddCheck(1023001, "收银支持扫描NEXT会员码", "NEXT配置", "P1023001", false, "选中时，收银支持扫描NEXT会员码 "));
            list.Add(BusinessParamEntity.AddCheck(1023002, "NEXT订单分配后通知F100店铺发货提醒", "NEXT配置", "P1023002", false, "默认不启用。"));

            // E-commerce interface group: a push switch, three empty endpoint addresses,
            // identifiers and two sync start dates passed as strings to AddDate.
            list.Add(BusinessParamEntity.AddCheck(1022064, "单据是否推送有赞", "有赞接口配置", "P1022064", false, "用于F100调用有赞接口同步数据"));
            list.Add(BusinessParamEntity.AddText(1022065, "有赞接口地址(会员、积分、等级、门店)", "有赞接口配置", "P1022065", "", "用于(会员、积分、等级、门店)接口同步数据,需要有赞提供的完整地址，如https://youzanyun-connector-scrm.isv-dev.youzan.com/api/dispatcher"));
            list.Add(BusinessParamEntity.AddText(1022066, "有赞接口地址(优惠券)", "有赞接口配置", "P1022066", "", "用于(优惠券)接口同步数据,需要有赞提供的完整地址，如https://youzanyun-connector-voucher.isv-dev.youzan.com/api/dispatcher"));
            list.Add(BusinessParamEntity.AddText(1022067, "有赞接口地址(订单)", "有赞接口配置", "P1022067", "", "用于(订单)接口同步数据,需要有赞提供的完整地址，如https://youzanyun-connector-trade.isv-dev.youzan.com/api/dispatcher"));
            list.Add(BusinessParamEntity.AddText(1022070, "有赞接口appId", "有赞接口配置", "P1022070", "", "合作方编号"));
            list.Add(BusinessParamEntity.AddText(1022071, "有赞接口version", "有赞接口配置", "P1022071", "", "接口版本"));
            list.Add(BusinessParamEntity.AddText(1022072, "有赞接口targetSystem", "有赞接口配置", "P1022072", "", "目标系统名称"));
            list.Add(BusinessParamEntity.AddDate(1022073, "销售单同步初始时间", "有赞接口配置", "P1022073", "2021-07-01", "同步给有赞接口销售单的登帐开始时间"));
            list.Add(BusinessParamEntity.AddDate(1022074, "会员积分调整单同步初始时间", "有赞接口配置", "P1022074", "2021-07-01", "同步给有赞接口会员积分调整单登帐开始时间"));

            // Interface group with a push switch and an address, both empty or off by default.
            list.Add(BusinessParamEntity.AddCheck(1022080, "单据是否推送EOS", "有为EOS接口配置", "P1022080", false, "用于F100调用有为EOS接口同步数据"));
            list.Add(BusinessParamEntity.AddText(1022081, "EOS接口地址", "有为EOS接口配置", "P1022081", "", "用于接口同步数据,需要有赞提供的完整地址，如http://huawei.caiyunduan.com:8100/BillRequestWebService.asmx"));

            // Auto-posting of receipt-difference documents created from warehouse callbacks. The
            // same setting is declared again for two other warehouse interfaces below under
            // separate codes.
            list.Add(BusinessParamEntity.AddCheck(1024001, "门店退货WMS仓产生的收货差异发货单是否自动审核登帐", "WMS接口配置", "P1024001", false, "用于WMS接口回传F100单据实物和账面数据不符,F100自动生成差异单据处理"));

            // Marketing-platform interface: a push switch, address, three credentials and a sales
            // sync start date.
            list.Add(BusinessParamEntity.AddCheck(1025001, "单据是否推送达摩", "达摩接口配置", "P1025001", false, "用于F100调用达摩接口同步数据"));
            list.Add(BusinessParamEntity.AddText(1025002, "达摩接口地址", "达摩接口配置", "P1025002", "", "用于接口同步数据,需要达摩提供的完整地址，如http://hope.demogic.com/open-api"));
            list.Add(BusinessParamEntity.AddText(1025003, "达摩接口appKey", "达摩接口配置", "P1025003", "", "商家appKey"));
            list.Add(BusinessParamEntity.AddText(1025004, "达摩接口appSecret", "达摩接口配置", "P1025004", "", "商家appSecret"));
            list.Add(BusinessParamEntity.AddText(1025005, "达摩接口entMicroSignal", "达摩接口配置", "P1025005", "", "商家服务号entMicroSignal"));
            list.Add(BusinessParamEntity.AddDate(1025006, "销售单同步初始时间", "达摩接口配置", "P1025006", "2021-11-01", "同步给达摩接口销售单的登帐开始时间"));

            // Parcel-tracking interface: an enable switch, an address and a log table name.
            list.Add(BusinessParamEntity.AddCheck(1026001, "是否启用快递100接口", "快递100接口配置", "P1026001", false, "用于F100是否开启调用快递100接口同步数据"));
            list.Add(BusinessParamEntity.AddText(1026002, "快递100接口地址", "快递100接口配置", "P1026002", "", "用于接口同步数据,需要快递100提供的完整地址，如https://poll.kuaidi100.com"));
            list.Add(BusinessParamEntity.AddText(1026003, "快递100接口日志表名", "快递100接口配置", "P1026003", "", "用于记录接口请求日志，如API_LogMsg_Express100"));

            // Order-system interface credentials, all empty by default, followed by a second set
            // of gateway credentials.
            list.Add(BusinessParamEntity.AddCheck(1027001, "是否启用管易接口", "管易CERP接口配置", "P1027001", false, "用于F100是否开启调用管易接口同步数据"));
            list.Add(BusinessParamEntity.AddText(1027002, "管易接口地址", "管易CERP接口配置", "P1027002", "", "保证服务器能访问该地址，如http://v2.api.guanyierp.com/rest/erp_open"));
            list.Add(BusinessParamEntity.AddText(1027003, "管易接口AppKey", "管易CERP接口配置", "P1027003", "", "管易提供的AppKey"));
            list.Add(BusinessParamEntity.AddText(1027004, "管易接口Secret", "管易CERP接口配置", "P1027004", "", "管易提供的Secret"));
            list.Add(BusinessParamEntity.AddText(1027005, "管易接口Sessionkey", "管易CERP接口配置", "P1027005", "", "管易提供的Sessionkey"));

            list.Add(BusinessParamEntity.AddText(1027012, "奇门接口地址", "管易CERP接口配置", "P1027012", "", "保证服务器能访问该地址，如https://tp8z6548i2.api.taobao.com/router/qm  测试环境地址则为/router/qmtest，如果是正式地址则为/router/qm"));
            list.Add(BusinessParamEntity.AddText(1027013, "奇门接口AppKey", "管易CERP接口配置", "P1027013", "", "志华在奇门申请的key，有时间限制，具体看奇门平台说"));
            list.Add(BusinessParamEntity.AddText(1027014, "奇门接口Secret", "管易CERP接口配置", "P1027014", "", "志华在奇门申请的Secret，有时间限制，具体看奇门平台说明"));
            list.Add(BusinessParamEntity.AddText(1027015, "奇门管易TargetAppKey", "管易CERP接口配置", "P1027015", "", "管易C-ERP版本V1/V2版本对应的管易在奇门淘宝targetAppKey，此处由管易提供，目前V2版本默认YOUR_TARGET_APP_KEY"));

            // Download start dates. Per the notes, automatic downloads begin from these dates
            // regardless of the look-back hours, while manual downloads ignore them.
            list.Add(BusinessParamEntity.AddDate(1027021, "奇门发货单下载初始时间", "管易CERP接口配置", "P1027021", "2022-04-01", "从此时间开始获取管易已发货的单据,不受【管易发货单倒推天数】的控制,即:系统控制死从此时间开始获取发货单,手工下载不受此控制"));
            list.Add(BusinessParamEntity.AddDate(1027022, "奇门退货单下载初始时间", "管易CERP接口配置", "P1027022", "2022-04-01", "从此时间开始获取管易已退货的单据,不受【管易退货单倒推天数】的控制,即:系统控制死从此时间开始获取退货单,手工下载不受此控制"));
            // Look-back window and page size for shipment downloads. The note caps the window at
            // 24 hours and the page at 100. The defaults are 1 hour and 100 rows.
            list.Add(BusinessParamEntity.AddInt(1027024, "奇门发货单倒推小时数", "管易CERP接口配置", "P1027024", 1, "如:1 代表发货开始日期为当前时间往前倒推1小时，发货结束时间默认为当前时间，目前奇门接口控制最大不能超过24小时，具体以实际调用结果为准！"));
            list.Add(BusinessParamEntity.AddInt(1027025, "奇门发货单下载每页数量", "管易CERP接口配置", "P1027025", 100, "自动任务执行1次下载奇门发货单的单据条数，最大不能超过100！"));
            // The return download pair uses the same defaults of 1 hour and 100 per page.
            list.Add(BusinessParamEntity.AddInt(1027028, "奇门退货单倒推小时数", "管易CERP接口配置", "P1027028", 1, "如:1 代表入库 开始日期为当前时间往前倒推1小时，入库结束时间默认为当前时间，目前奇门接口暂未控制退货单时间，具体以实际调用结果为准！"));
            list.Add(BusinessParamEntity.AddInt(1027029, "奇门退货单下载每页数量", "管易CERP接口配置", "P1027029", 100, "自动任务执行1次下载奇门退货单的单据条数，最大不能超过100！"));

            list.Add(BusinessParamEntity.AddCheck(1027031, "发货单下载是否自动读入搭配款", "管易CERP接口配置", "P1027031", false, "下载奇门的发货单根据【款式搭配档案】自动读入搭配款"));
            list.Add(BusinessParamEntity.AddCheck(1027032, "退货单下载是否自动读入搭配款", "管易CERP接口配置", "P1027032", false, "下载奇门的退货单根据【款式搭配档案】自动读入搭配款"));

            // Integer code for the product type: 0 normal, 1 unique-code, 2 batch, per the note.
            // The default is 0.
            list.Add(BusinessParamEntity.AddInt(1027035, "商品新增同步的附加属性", "管易CERP接口配置", "P1027035", 0, "需要提前在管易系统中设置好  0:普通商品   1:唯一码商品    2:批次商品    默认0"));
            // Per the note, 100 styles per run means 100 interface calls, since each call carries
            // one style, with an upper limit of 1000.
            list.Add(BusinessParamEntity.AddInt(1027036, "款式资料单次上传数量", "管易CERP接口配置", "P1027036", 100, "例：数量设为100，则自动任务执行1次获取款式资料总个数最大为100，调用管易接口100次(管易接口1次只能传1个款)，最大不能超过1000"));
            // Batch size for stock uploads. With 1000 per batch, the note's example of 3200 SKUs
            // is sent in 4 batches: 1000, 1000, 1000 and 200.
            list.Add(BusinessParamEntity.AddInt(1027037, "上传库存单批次数量", "管易CERP接口配置", "P1027037", 1000, "例：单批次数量设为1000，自动任务执行1次获取上传SKU库存总数为3200，调用管易接口会分成4批上传，最大不能超过1000"));


            // The upload ratio is an integer percentage, so 100 means full stock and 50 would mean
            // half.
            list.Add(BusinessParamEntity.AddInt(1027038, "非电商仓汇总后库存上传比例", "管易CERP接口配置", "P1027038", 100, "100 即：100% 同步"));
            // Safety stock and SKU warning threshold, both 0 by default and limited by their notes
            // to 0 to 1000.
            list.Add(BusinessParamEntity.AddInt(1027039, "非电商仓汇总后安全库存", "管易CERP接口配置", "P1027039", 0, "需要扣除的安全库存，最小0，最大1000"));
            list.Add(BusinessParamEntity.AddInt(1027040, "店铺SKU库存预警", "管易CERP接口配置", "P1027040", 0, "店铺SKU库存汇总低于X件不参与同步，最小0，最大1000"));
            // Per the note, 1 computes (available - safety) * ratio and 2 computes available *
            // ratio - safety. Example with 50 available, 5 safety and an 80% ratio: mode 1 gives
            // 45 * 0.8 = 36, mode 2 gives 40 - 5 = 35.
            list.Add(BusinessParamEntity.AddInt(1027041, "库存同步比例扣减方式", "管易CERP接口配置", "P1027041", 1, "1代表(可配库存-安全库存)*上传比例，2代表可配库存*上传比例-安全库存；即：先扣减再计算 或 先计算再扣减"));

            // Whether shipping costs feed into discount and settlement price calculation for
            // downloaded shipments and returns. Both are off by default.
            list.Add(BusinessParamEntity.AddCheck(1027045, "奇门发货物流费用是否参与计算", "管易CERP接口配置", "P1027045", false, "奇门发货单的物流费用参与到志华发货单和销售单的折扣和结算价计算"));
            list.Add(BusinessParamEntity.AddCheck(1027046, "奇门退货物流费用是否参与计算", "管易CERP接口配置", "P1027046", false, "奇门退货单的物流费用参与到志华退货单和负销售单的折扣和结算价计算"));
            // 1 takes the external shipment time and 2 takes the current system time as posting
            // time. The return entry below uses the same codes.
            list.Add(BusinessParamEntity.AddInt(1027047, "生成志华发货单,销售单登帐时间", "管易CERP接口配置", "P1027047", 1, "1代表取管易发货时间为登帐时间；2代表取系统当前时间为登帐时间"));
            list.Add(BusinessParamEntity.AddInt(1027048, "生成志华退货单,负销售单登帐时间", "管易CERP接口配置", "P1027048", 1, "1代表取管易入库单时间为登帐时间；2代表取系统当前时间为登帐时间"));
            // A text default giving the operator code used for generated documents. The note
            // requires that user to exist already.
            list.Add(BusinessParamEntity.AddText(1027050, "志华接口用户编号", "管易CERP接口配置", "P1027050", "GY01", "志华生成业务单据默认的操作用户编号,此用户编号需要提前在志华系统建立"));
            list.Add(BusinessParamEntity.AddText(1027051, "管易三无包裹退货指定线下门店", "管易CERP接口配置", "P1027051", "", "管易三无包裹退货只能到仓,无法指定店铺,只能自行对应"));

            // Rebate coupon switch, off by default.
            list.Add(BusinessParamEntity.AddCheck(1028001, "是否开启零售单返利券", "返利券定制", "P1028001", false, "用于F100开启零售单返利券功能"));

            // Mall interface group: an enable switch, address, login account, password and store
            // id, all empty by default.
            list.Add(BusinessParamEntity.AddCheck(1029001, "是否启用云趣接口", "晨铭云趣商城接口配置", "P1029001", false, "用于F100是否开启调用晨铭云趣商城接口同步数据"));
            list.Add(BusinessParamEntity.AddText(1029002, "云趣商城接口地址", "晨铭云趣商城接口配置", "P1029002", "", "保证服务器能访问该地址，如https://mall.interest88.com"));
            list.Add(BusinessParamEntity.AddText(1029006, "接口登录用户帐号userName", "晨铭云趣商城接口配置", "P1029006", "", "云趣商城提供的userName"));
            list.Add(BusinessParamEntity.AddText(1029007, "接口登录用户密码password", "晨铭云趣商城接口配置", "P1029007", "", "云趣商城提供的password"));
            list.Add(BusinessParamEntity.AddText(1029009, "接口storeid", "晨铭云趣商城接口配置", "P1029009", "", "云趣商城提供的接口storeid，it_appid和authorization通过登录信息获取返回缓存"));

            // Mall download start dates, passed as strings.
            list.Add(BusinessParamEntity.AddDate(1029021, "商城待处理订单下载初始时间", "晨铭云趣商城接口配置", "P1029021", "2023-02-01", "从此时间开始获取商城待处理的单据"));
            list.Add(BusinessParamEntity.AddDate(1029022, "商城退货单下载初始时间", "晨铭云趣商城接口配置", "P1029022", "2023-02-01", "从此时间开始获取商城已退货的单据"));

            // Mall download windows of 1 hour by default with page sizes of 50. The notes cap
            // pages at 100.
            list.Add(BusinessParamEntity.AddInt(1029024, "商城待处理订单倒推小时数", "晨铭云趣商城接口配置", "P1029024", 1, "如:1 代表处理开始日期为当前时间往前倒推1小时，处理结束时间默认为当前时间"));
            list.Add(BusinessParamEntity.AddInt(1029025, "商城待处理订单下载每页数量", "晨铭云趣商城接口配置", "P1029025", 50, "自动任务执行1次下载处理的单据条数，最大不能超过100！"));
            list.Add(BusinessParamEntity.AddInt(1029028, "商城退货单倒推小时数", "晨铭云趣商城接口配置", "P1029028", 1, "如:1 代表入库 开始日期为当前时间往前倒推1小时，入库结束时间默认为当前时间，目前奇门接口暂未控制退货单时间，具体以实际调用结果为准！"));
            list.Add(BusinessParamEntity.AddInt(1029029, "商城退货单下载每页数量", "晨铭云趣商城接口配置", "P1029029", 50, "自动任务执行1次下载退货单的单据条数，最大不能超过100！"));

            // Mall upload sizes. Style uploads default to 100 per run. The stock batch default is
            // 100, while the note's example uses 1000 per batch.
            list.Add(BusinessParamEntity.AddInt(1029036, "款式资料单次上传数量", "晨铭云趣商城接口配置", "P1029036", 100, "例：数量设为100，则自动任务执行1次获取款式资料总个数最大为100，调用接口100次(接口1次只能传1个款)，最大不能超过1000"));
            list.Add(BusinessParamEntity.AddInt(1029037, "上传库存单批次数量", "晨铭云趣商城接口配置", "P1029037", 100, "例：单批次数量设为1000，自动任务执行1次获取上传SKU库存总数为3200，调用接口会分成4批上传，最大不能超过1000"));

            // Operator code for documents generated from the mall, again a text default.
            list.Add(BusinessParamEntity.AddText(1029050, "志华接口用户编号", "晨铭云趣商城接口配置", "P1029050", "YQ01", "志华生成业务单据默认的操作用户编号,此用户编号需要提前在志华系统建立"));

            // Warehouse interface group: a push switch, address, two keys, owner code, an
            // auto-posting switch for differences and a sync start date.
            list.Add(BusinessParamEntity.AddCheck(1030001, "单据是否推送易神", "易神WMS接口配置", "P1030001", false, "用于F100调用易神WMS接口同步数据"));
            list.Add(BusinessParamEntity.AddText(1030002, "易神接口地址", "易神WMS接口配置", "P1030002", "", "用于接口同步数据,需要易神提供的完整地址，如http://hope.123.com/open-api"));
            list.Add(BusinessParamEntity.AddText(1030003, "易神接口appKey", "易神WMS接口配置", "P1030003", "", "商家appKey"));
            list.Add(BusinessParamEntity.AddText(1030004, "易神接口secretKey", "易神WMS接口配置", "P1030004", "", "商家secretKey"));
            list.Add(BusinessParamEntity.AddText(1030005, "易神接口货主编码", "易神WMS接口配置", "P1030005", "", "接口货主编码"));
            list.Add(BusinessParamEntity.AddCheck(1030006, "门店退货WMS仓产生的收货差异发货单是否自动审核登帐", "易神WMS接口配置", "P1030006", false, "用于WMS接口回传F100单据实物和账面数据不符,F100自动生成差异单据处理"));
            list.Add(BusinessParamEntity.AddDate(1030010, "单据同步初始时间", "易神WMS接口配置", "P1030010", "2023-04-01", "同步给易神接口登帐单据的开始时间"));

            // Customer-data interface: an enable switch, base address, a key field whose default
            // and note both mark it as no longer used here, and a default card type.
            list.Add(BusinessParamEntity.AddCheck(1040001, "CDP接口启用", "欧莎CDP接口配置", "P1040001", false, "用于F100调用欧莎CDP接口获取数据"));
            list.Add(BusinessParamEntity.AddText(1040002, "CDP接口地址", "欧莎CDP接口配置", "P1040002", "", "用于接口同步数据,需要CDP提供公共地址,详细接口地址无需加入，如https://cdp.example/mock/17"));
            list.Add(BusinessParamEntity.AddText(1040003, "CDP接口密钥", "欧莎CDP接口配置", "P1040003", "由于接口密钥太长，已迁移到site配置文件中，此处作废", "由于接口密钥太长，已迁移到site配置文件中，此处作废"));
            list.Add(BusinessParamEntity.AddText(1040004, "CDP接口注册会员默认卡类型", "欧莎CDP接口配置", "P1040004", "", "CDP接口注册F100会员默认卡类型"));

            // Warehouse interface group over a gateway: a push switch, address, keys, owner code,
            // customer id, a warehouse code used only for product sync, an auto-posting switch and
            // a sync start date.
            list.Add(BusinessParamEntity.AddCheck(1050001, "单据是否推送京东", "邦宝京东WMS接口配置", "P1050001", false, "用于F100调用京东奇门-WMS接口同步数据"));
            list.Add(BusinessParamEntity.AddText(1050002, "京东接口地址", "邦宝京东WMS接口配置", "P1050002", "", "用于接口同步数据,正式奇门地址：https://qimen.api.taobao.com/router/qimen/service"));
            list.Add(BusinessParamEntity.AddText(1050003, "志华奇门appKey", "邦宝京东WMS接口配置", "P1050003", "", "志华申请的奇门appKey"));
            list.Add(BusinessParamEntity.AddText(1050004, "志华奇门secretKey", "邦宝京东WMS接口配置", "P1050004", "", "志华申请的奇门secretKey"));
            list.Add(BusinessParamEntity.AddText(1050005, "京东接口货主编码", "邦宝京东WMS接口配置", "P1050005", "", "京东提供的接口货主编码OwnerCode"));
            list.Add(BusinessParamEntity.AddText(1050006, "京东接口客户Id", "邦宝京东WMS接口配置", "P1050006", "", "奇门接口生成的正式CustomerId"));
            list.Add(BusinessParamEntity.AddText(1050007, "京东接口仓库编号", "邦宝京东WMS接口配置", "P1050007", "", "京东提供的接口仓库编号warehouseCode，仅用于商品资料同步；业务单据从仓店档案中设置对照获取"));
            list.Add(BusinessParamEntity.AddCheck(1050008, "门店退货WMS仓产生的收货差异发货单是否自动审核登帐", "邦宝京东WMS接口配置", "P1050008", false, "用于WMS接口回传F100单据实物和账面数据不符,F100自动生成差异单据处理"));
            list.Add(BusinessParamEntity.AddDate(1050010, "单据同步初始时间", "邦宝京东WMS接口配置", "P1050010", "2023-08-01", "同步给京东WMS接口登帐单据的开始时间"));

            // The returned list keeps call order. As with the other lists, defaults only exist in
            // memory and are not stored anywhere by this method.
            return list;
        }
    }
}
