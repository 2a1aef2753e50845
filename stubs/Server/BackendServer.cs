// Stand-in for the app's backend server: HTTP+JSON on loopback over a fresh copy of Data/seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Server
{
	public class BackendServer : IDisposable
	{
		static readonly Dictionary<string, byte[]> _images = new Dictionary<string, byte[]>();
		static readonly JsonSerializerOptions _json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly HttpListener _listener = new HttpListener();
		readonly JsonObject _data;
		readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();
		readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
		int _nextId = 1000;

		public int Port { get; private set; }
		public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

		public BackendServer(int port = 0)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Port = port;
			string seed = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(BackendServer).Assembly.Location), "Data", "seed.json"));
			// Addresses in the seed start with "~/", the server's own address.
			_data = JsonNode.Parse(seed.Replace("~/", Url)).AsObject();
			foreach (KeyValuePair<string, JsonNode> file in _data["files"].AsObject())
				_files[file.Key] = Encoding.UTF8.GetBytes(file.Value.ToJsonString(_json));
			_listener.Prefixes.Add(Url);
		}

		public void Start()
		{
			_listener.Start();
			Task.Run(_Loop);
		}

		public void Dispose()
		{
			_listener.Close();
		}

		#region Test-only calls
		public void GiveSlots(string account, int slots)
		{
			lock (_data)
			{
				JsonObject user = _Account(account);
				user["slots"] = (int)user["slots"] + slots;
			}
		}

		// Adds a floor main tile to a category and raises the catalogue version; answers its goods_commonid.
		public int AddProduct(string name, int stcId)
		{
			lock (_data)
			{
				int id = _nextId++;
				string img = Url + "img/goods" + id;
				_data["goods"].AsArray().Add(new JsonObject {
					["goods_commonid"] = id, ["goods_name"] = name, ["goods_size"] = "600x600mm", ["goods_price"] = "99.00",
					["goods_url"] = "https://shop.example.com/goods/" + id, ["goods_common_use"] = "9", ["goods_use_name"] = "地面主砖",
					["stc_id"] = stcId, ["case_list"] = new JsonArray(), ["thumbnail"] = img + "_t_128x128.png",
					["image_256"] = img + "_256_256x256.png", ["image_512"] = img + "_512_512x512.png", ["image"] = img + "_o_1024x1024.png" });
				_data["goods_version"] = (int)_data["goods_version"] + 1;
				return id;
			}
		}

		// Raises a room or house scene's version, as a new upload of it would.
		public void UpdateScene(string code)
		{
			lock (_data)
			{
				JsonObject scene = _Find(_data["room_scenes"], "code", code) ?? _Find(_data["house_scenes"], "code", code);
				scene["version"] = (int)scene["version"] + 1;
			}
		}
		#endregion

		#region HTTP
		async Task _Loop()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = await _listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => _Serve(context));
			}
		}

		void _Serve(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;
			string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
			byte[] body = null;
			try
			{
				Match image = Regex.Match(path, @"^/img/.*_(\d+)x(\d+)\.png$");
				if (request.HttpMethod == "POST" && path.StartsWith("/api/"))
				{
					JsonObject query = JsonNode.Parse(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd()) as JsonObject;
					JsonObject reply;
					lock (_data)
						reply = _Api(path.Substring(5), query ?? new JsonObject());
					body = Encoding.UTF8.GetBytes(reply.ToJsonString(_json));
					response.ContentType = "application/json; charset=utf-8";
				}
				else if (request.HttpMethod == "GET" && image.Success)
				{
					body = _Image(int.Parse(image.Groups[1].Value), int.Parse(image.Groups[2].Value));
					response.ContentType = "image/png";
				}
				else if (request.HttpMethod == "GET" && path.StartsWith("/files/"))
				{
					lock (_data)
						_files.TryGetValue(path.Substring(7), out body);
				}
				response.StatusCode = body == null ? 404 : 200;
			}
			catch (Exception)
			{
				body = null;
				response.StatusCode = 400;
			}
			if (body != null)
				response.OutputStream.Write(body, 0, body.Length);
			response.Close();
		}

		static byte[] _Image(int w, int h)
		{
			string key = w + "x" + h;
			lock (_images)
			{
				byte[] png;
				if (!_images.TryGetValue(key, out png))
					_images[key] = png = Png.Blank(w, h);
				return png;
			}
		}
		#endregion

		#region API
		JsonObject _Api(string name, JsonObject q)
		{
			if (name == "login")
			{
				string account = _Str(q, "account"), password = _Str(q, "password");
				if (account == "" || password == "")
					return _Error("账号或密码不能为空");
				JsonObject user = _Account(account);
				if (user == null || _Str(user, "password") != password)
					return _Error("账号或密码错误");
				string newToken = Guid.NewGuid().ToString("N");
				_tokens[newToken] = account;
				return _Token(newToken, user);
			}
			string token = _Str(q, "token"), me;
			if (!_tokens.TryGetValue(token, out me))
				return _Error("登录已失效，请重新登录", 401);
			JsonObject mine = _Account(me);
			switch (name)
			{
				case "token":
					return _Token(token, mine);
				case "logout":
					_tokens.Remove(token);
					return _Ok();
				case "goods_class":
					return _Ok("list", _data["goods_class"]);
				case "goods_list":
					return _GoodsList(_Int(q, "version"));
				case "favorite_list":
					return _Ok("list", mine["favorites"]);
				case "favorite_add":
				case "favorite_del":
					return _Favorite(mine, _Str(q, "goods_commonid"), name == "favorite_add");
				case "company_info":
					JsonObject info = _Ok();
					foreach (KeyValuePair<string, JsonNode> field in _data["company"].AsObject())
						info[field.Key] = field.Value.DeepClone();
					return info;
				case "company_resource_category":
					return _Ok("list", _data["resource_category"]);
				case "company_resource":
					JsonArray all = new JsonArray();
					foreach (KeyValuePair<string, JsonNode> list in _data["resources"].AsObject())
						all.Add(new JsonObject { ["category_id"] = int.Parse(list.Key), ["resource_list"] = list.Value.DeepClone() });
					return _Ok("list", all);
				case "company_resource_data":
					return _Ok("list", _data["resources"][_Str(q, "category_id")] ?? new JsonArray());
				case "company_agency":
					return _Ok("list", _data["agency"]);
				case "guest_list":
					return _Ok("list", mine["guests"]);
				case "guest_add":
					return _AddGuest(mine, _Str(q, "guest_name").Trim(), _Str(q, "guest_mobile").Trim(), _Int(q, "sex"));
				case "guest_del":
				case "guest_tryout":
					JsonObject guest = _Find(mine["guests"], "guest_id", _Str(q, "guest_id"));
					if (guest == null)
						return _Error("客户不存在");
					if (name == "guest_del")
					{
						mine["guests"].AsArray().Remove(guest);
						return _Ok();
					}
					if (guest["tryoutItem"] == null)
						guest["tryoutItem"] = new JsonObject { ["tryout_name"] = "ty" + guest["guest_id"], ["status"] = 0 };
					guest["tryoutItem"]["status"] = _Int(q, "status") == 1 ? 1 : 0;
					return _Ok("tryoutItem", guest["tryoutItem"]);
				case "room_type":
				case "style_type":
				case "house_type":
				case "room_scene_list":
				case "house_scene_list":
					return _Ok("list", _data[name.Replace("_list", "s")]);
				case "scene_use":
					JsonObject scene = _Find(_data["room_scenes"], "code", _Str(q, "code")) ?? _Find(_data["house_scenes"], "code", _Str(q, "code"));
					if (scene == null)
						return _Error("场景不存在");
					scene["use_num"] = (_Int(scene, "use_num") + 1).ToString();
					return _Ok("use_num", scene["use_num"]);
				case "paving_type":
					string use = _Str(q, "product_type_id");
					return _Ok("list", new JsonArray(_data["paving_types"].AsArray().Where(p => _Str(p.AsObject(), "product_type_id") == use).Select(p => p.DeepClone()).ToArray()));
				case "panorama_list":
					return _Ok("list", mine["panoramas"]);
				case "panorama_allow":
					return _Ok("allow", _CanCreatePanorama(mine));
				case "panorama_create":
					return _CreatePanorama(mine, _Str(q, "title").Trim(), _Int(q, "space_id"), _Int(q, "style_id"), _Str(q, "image"));
			}
			return _Error("接口不存在", 404);
		}

		JsonObject _Token(string token, JsonObject user)
		{
			return _Ok("token", token, "account", user["account"], "is_tryout", user["is_tryout"]);
		}

		JsonObject _GoodsList(int version)
		{
			int current = (int)_data["goods_version"];
			if (version == current)
				return _Ok("version", current, "list", null);
			JsonArray list = new JsonArray();
			foreach (JsonNode goods in _data["goods"].AsArray())
			{
				JsonObject item = goods.DeepClone().AsObject();
				JsonObject category = _FindClass(_data["goods_class"], _Str(item, "stc_id"));
				item["stc_name"] = category == null ? null : category["stc_name"].DeepClone();
				list.Add(item);
			}
			return _Ok("version", current, "list", list);
		}

		JsonObject _Favorite(JsonObject mine, string id, bool add)
		{
			if (_Find(_data["goods"], "goods_commonid", id) == null)
				return _Error("商品不存在");
			JsonArray favorites = mine["favorites"].AsArray();
			JsonNode had = favorites.FirstOrDefault(f => f.ToString() == id);
			if (add && had == null)
				favorites.Add(int.Parse(id));
			if (!add && had != null)
				favorites.Remove(had);
			return _Ok();
		}

		JsonObject _AddGuest(JsonObject mine, string name, string mobile, int sex)
		{
			if (name == "")
				return _Error("客户姓名不能为空");
			if (mobile == "")
				return _Error("客户电话不能为空");
			JsonObject guest = new JsonObject {
				["guest_id"] = _nextId++, ["guest_name"] = name, ["guest_mobile"] = mobile, ["sex"] = sex == 1 ? 1 : 2,
				["add_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ["tryoutItem"] = null };
			mine["guests"].AsArray().Insert(0, guest);
			return _Ok("item", guest);
		}

		// A normal account creates while it has bought slots left; a trial account has one share, which a new one overwrites.
		static bool _CanCreatePanorama(JsonObject mine)
		{
			return (bool)mine["is_tryout"] ? mine["panoramas"].AsArray().Count == 0 : (int)mine["slots"] > 0;
		}

		JsonObject _CreatePanorama(JsonObject mine, string title, int spaceId, int styleId, string image)
		{
			if (title == "")
				return _Error("全景名称不能为空");
			bool trial = (bool)mine["is_tryout"];
			if (!trial && !_CanCreatePanorama(mine))
				return _Error("全景仓位已满，请购买仓位或删除已有全景");
			int id = _nextId++;
			string url = Url + "img/pano" + id + "_2048x1024.png";
			if (image != "")
			{
				_files["pano" + id + ".png"] = Convert.FromBase64String(image);
				url = Url + "files/pano" + id + ".png";
			}
			JsonObject item = new JsonObject {
				["id"] = id, ["title"] = title, ["space_id"] = spaceId, ["style_id"] = styleId,
				["url"] = url, ["thumbnail"] = Url + "img/pano" + id + "_t_256x128.png" };
			JsonArray list = mine["panoramas"].AsArray();
			if (trial)
				list.Clear();
			else
				mine["slots"] = (int)mine["slots"] - 1;
			list.Add(item);
			return _Ok("item", item);
		}
		#endregion

		#region Helpers
		JsonObject _Account(string account)
		{
			return _Find(_data["accounts"], "account", account);
		}

		static JsonObject _FindClass(JsonNode list, string id)
		{
			if (list == null)
				return null;
			foreach (JsonNode category in list.AsArray())
			{
				JsonObject found = _Str(category.AsObject(), "stc_id") == id ? category.AsObject() : _FindClass(category["stc_children"], id);
				if (found != null)
					return found;
			}
			return null;
		}

		static JsonObject _Find(JsonNode list, string key, string value)
		{
			return list.AsArray().Select(n => n.AsObject()).FirstOrDefault(n => _Str(n, key) == value);
		}

		static string _Str(JsonObject o, string key)
		{
			JsonNode v = o[key];
			return v == null ? "" : v.ToString();
		}

		static int _Int(JsonObject o, string key)
		{
			int v;
			int.TryParse(_Str(o, key), out v);
			return v;
		}

		// A success reply with the given name, value pairs.
		static JsonObject _Ok(params object[] fields)
		{
			JsonObject reply = new JsonObject { ["errcode"] = 0, ["errmsg"] = "" };
			for (int i = 0; i < fields.Length; i += 2)
				reply[(string)fields[i]] = JsonSerializer.SerializeToNode(fields[i + 1]);
			return reply;
		}

		static JsonObject _Error(string message, int code = 1)
		{
			return new JsonObject { ["errcode"] = code, ["errmsg"] = message };
		}
		#endregion
	}
}
