using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityPlayer;
using com.garvenix.texas.ui.scene;
using Xunit;

namespace Tests
{
    [Collection("engine")]
    public class TableTests
    {
        [Fact]
        public void Scratch()
        {
            Scenes.Register();
            string dir = System.IO.Directory.CreateTempSubdirectory("wt-").FullName;
            EngineHost.Init(dir, dir, dir);
            DataGlobal.player = new Player { uid = "1000", sit = 3, roomType = 201, roomID = 5 };
            EngineHost.RegisterScene("wt", () =>
            {
                GameObject global = new GameObject("Global");
                global.AddComponent<FileUtil>();
                global.AddComponent<Util>();
                global.AddComponent<com.garvenix.texas.net.SocketGlobal>();
                global.AddComponent<RunOnU3dThread>();
                DialogGlobal dialogs = global.AddComponent<DialogGlobal>();
                dialogs.dialogPrefab = Resources.Load<GameObject>("common/prefab/ui_dialog").GetComponent<Dialog>();
            });
            EngineHost.LoadFirstScene("wt");
            EngineHost.Frame();
            Application.LoadLevel("table");
            EngineHost.Frame();
            EngineHost.Frame();
            TableScene ts = (TableScene)BaseScene.CurScene;
            Hashtable init = new Hashtable { {"typeName","normal"},{"roomName","新手场"},{"button",0},{"enterCoins",2000L},{"limit",20L},{"type",201},{"roomID",5},{"date","20261218"},{"count",0L},{"run",0},
                {"users", new Hashtable { {"uid1000", new Hashtable{{"nick","me"},{"avatar","a-0"},{"gameCoins",2000L},{"sit",3}}}, {"uid9", new Hashtable{{"nick","bot"},{"avatar","a-1"},{"gameCoins",1500L},{"sit",5}}} } },
                {"players", new ArrayList{null,null,null,new Hashtable{{"uid",1000L},{"coins",2000L}},null,new Hashtable{{"uid",9L},{"coins",1500L}},null,null,null}},
                {"status", new ArrayList{0,0,0,2,0,2,0,0,0}}, {"pots", new ArrayList{0,0,0,0,0,0,0,0,0}}, {"card",0}, {"cards", new ArrayList()} };
            ts.handleData(CMDType.GAME, "0", "", init);
            for (int i = 0; i < 30; i++) EngineHost.Frame();
            System.IO.File.WriteAllText("/tmp/wt/scratch.txt", EngineHost.ScreenText());
        }
    }
}
