/*
 * Builds the editor's top-level menus into MainMenus, keyed by title, when the object is
 * constructed; only the file and help menus are registered. Each VisionMenu holds groups of
 * VisionMenuItem, and an item can carry a nested VisionMenu that is built together with its
 * parent. Actions bound here resolve their targets, such as scene editors and events, while the
 * menu is being built, so those targets must exist by then.
 */
using static Vision.MovieDirector.Editor;

public class MovieDirectorMenuData {
	public System.Collections.Generic.Dictionary<string, VisionMenu> MainMenus;
	public MovieDirectorMenuData() {
		MainMenus = new System.Collections.Generic.Dictionary<string, VisionMenu>();

		CreateNormalMenu();
	}
    private void CreateNormalMenu() {
        // Dictionary.Add throws on a repeated key, so each top-level title may appear only once.
        MainMenus.Add("文件", CreateFileMenu2());
        MainMenus.Add("帮助", CreateHelpMenu());
    }
	/// <summary>
	/// Debug menu with importers, an animation list, and the display and UI scale submenus;
	/// AnimationWindow3DObjects.instance is read while the menu is built.
	/// </summary>
	private VisionMenu GetDebugFunction() {
		return new VisionMenu {
			MenuGroup = new VisionMenuItem[][] {
				new VisionMenuItem[] {
					///角色
                    new VisionMenuItem("导入角色",CharacterImporter.ImpoCharacterFromDisk),
                    new VisionMenuItem("导入场景",RemoteResourcePanelLevelArtClip.ImportSceneFromDisk),
					new VisionMenuItem("导入场景 VScene",RemoteResourcePanelStageClip.ImportVSceneAsStageFromFile),
				}, new VisionMenuItem[]{
					new VisionMenuItem("打开动画列表",AnimationWindow3DObjects.instance.test_OpenAnimateWindow),

				},new VisionMenuItem[] {
                    new VisionMenuItem("切换显示器", null, null, ListMonitors(), false),
                    new VisionMenuItem("切换UI适配", null, null, ListUIScale(), false)
				}
			}
		};
	}

	/// <summary>
	/// Makes one item per value of Global.AppUiScale, all in a single group.
	/// </summary>
	private VisionMenu ListUIScale() {
		var minfos = new System.Collections.Generic.List<VisionMenuItem>();
		string[] names = System.Enum.GetNames(typeof(Global.AppUiScale));
		for (int i = 0; i < names.Length; i++) {
			string m = names[i];
			// Each name parses back to its own value. result is declared inside the loop body, so
			// every lambda captures its own scale.
			if(System.Enum.TryParse(m, out Global.AppUiScale result)) {
				minfos.Add(new VisionMenuItem($"切换到 {m} 缩放", () => changeUIScale(result)));
			}
		}
		return new VisionMenu {
			MenuGroup = new VisionMenuItem[][] {
				minfos.ToArray()
			}
		};
	}
	/// <summary>
	/// The first group has one item per connected display; the second holds the resolution and
	/// workspace actions.
	/// </summary>
	private VisionMenu ListMonitors() {
		var minfos = new System.Collections.Generic.List<VisionMenuItem>();
		for (int i = 0, m = UnityEngine.Display.displays.Length; i < m; i++) {
			// The for variable is shared across iterations, so this copy gives each lambda its own
			// index; with two displays the items switch to 0 and 1.
			int mindex = i;
			minfos.Add(new VisionMenuItem($"切换到 显示器 {mindex}", () => changeDisplay(mindex)));
		}
		return new VisionMenu {
			MenuGroup = new VisionMenuItem[][] {
				minfos.ToArray(),
				new VisionMenuItem[]{
					new VisionMenuItem("切换至1080P标准",ChangeCurrentRenderTo1080Res),//把场景渲染调整到标准分辨率
					new VisionMenuItem("工作区全屏",fullWorkSpaceAndDebugEditorInfo),
					new VisionMenuItem("工作区测试",testFullWorkSpaceAndDebugEditorInfo),
				}
			}
		};
	}
	private void testFullWorkSpaceAndDebugEditorInfo() {
	}
	private void fullWorkSpaceAndDebugEditorInfo() {
	}

	private void ChangeCurrentRenderTo1080Res() {
		// GetInt returns 0 when the key was never saved, so the first display is used until
		// changeDisplay stores a choice.
		int selectMonitor = UnityEngine.PlayerPrefs.GetInt("UnitySelectMonitor");
		// Only the rendering size of that display changes, to the program's width and height.
		UnityEngine.Display.displays[selectMonitor].SetRenderingResolution(Global.Program.ProgramWidth, Global.Program.ProgramHeight);
        SceneMainRectToCamera.MarkAsResolutionChanged();
        TalbevikDebug.LogError("ChangeCurrentRenderTo1080Res");
    }

	/// <summary>
	/// Closes the popup, then applies the chosen scale through Global.Program.
	/// </summary>
	private static void changeUIScale(Global.AppUiScale scale) {
		MovieDirectorMenu.CloseMenu();
        Global.Program.SetUIScaleLevel(scale);
	}

	/// <summary>
	/// Runs from the display submenu with the index captured in ListMonitors.
	/// </summary>
	private static void changeDisplay(int index) {
		// The index is saved and flushed so that ChangeCurrentRenderTo1080Res later targets this
		// display.
		UnityEngine.PlayerPrefs.SetInt("UnitySelectMonitor", index);
		UnityEngine.PlayerPrefs.Save();
		UnityEngine.Display next = UnityEngine.Display.displays[index];
		// Goes fullscreen at the chosen display's current rendering size.
		UnityEngine.Screen.SetResolution(next.renderingWidth, next.renderingHeight, true);
		TalbevikDebug.LogError($"changeDisplay:{index}");
        SceneMainRectToCamera.MarkAsResolutionChanged();
    }

	/// <summary>
	/// Scene export and import bind to the Editor3D_3DSceneEditor found when this menu is built.
	/// The model import item nests the menu from VisionModelImportor.GetImporters().
	/// </summary>
	private VisionMenu CreateFileMenu2() {
		return new VisionMenu {
			MenuGroup = new VisionMenuItem[][]{
				new VisionMenuItem[]{
					new VisionMenuItem("保存项目",ProjectSaver.SaveProjectFromMenu),
					new VisionMenuItem("另存项目为",ProjectSaver.SaveProjectAsNewFromMenu),
				}, new VisionMenuItem[] {
					new VisionMenuItem("导入音频",AudioSystemUtil.ImportAudioFromLocal),
					new VisionMenuItem("导入模型", null, null, VisionModelImportor.GetImporters(), false),
				},new VisionMenuItem[]{
					new VisionMenuItem("导出场景-(VMAP)",VisionEditor.Editor.Get<Editor3D_3DSceneEditor>().ExportStaticScene),
					new VisionMenuItem("导入场景-(VMAP)",VisionEditor.Editor.Get<Editor3D_3DSceneEditor>().ImportStaticScene),
				}, new VisionMenuItem[] {
					//退出
					new VisionMenuItem("返回主页",BackHomepage),
					new VisionMenuItem("退出",QuitProgram)
				}
			}
		};
	}

	private VisionMenu CreateHelpMenu() {
		return new VisionMenu {
			Location = UnityEngine.Vector2Int.zero,
			MenuGroup = Create_HelpGroups()
		};
	}
	/// <summary>
	/// The tools, object, source, edit and insert menus follow the same pattern: a VisionMenu
	/// wrapping the groups from the matching Create_ method.
	/// </summary>
	private VisionMenu CreateToolsMenu() {
		return new VisionMenu {
			Location = UnityEngine.Vector2Int.zero,
			MenuGroup = Create_ToolsGroups()
		};
	}

	private VisionMenu CreateObjectMenu() {
		return new VisionMenu {
			MenuGroup = Create_ObjectMenus()
		};
	}
	private VisionMenu CreateSourceMenu() {
		return new VisionMenu {
			MenuGroup = Create_SourceMenu()
		};
	}
	private VisionMenu CreateEditMenu() {
		return new VisionMenu {
			MenuGroup = Create_EditMenuGroups()
		};
	}

	private VisionMenu CreateFileMenu() {
		return new VisionMenu {
			MenuGroup = Create_FileMenuGroups()
		};
	}
	/// <summary>
	/// Built when Create_EditMenuGroups runs, as the insert item's nested menu.
	/// </summary>
	private VisionMenu Create_InSertChild() {
		return new VisionMenu {
			MenuGroup = Create_InsertChildMenus()
		};
	}
	private VisionMenuItem[][] Create_HelpGroups() {
		// Help entries bind to events fetched by name from Global.Event at build time; the first
		// entry also carries an icon sprite.
		return new VisionMenuItem[][] {
			new VisionMenuItem[]{
				new VisionMenuItem("查看帮助",Global.Data.GetSpriteByName("_menu_help"),Global.Event.GetEvent("editor-md-help")),
				new VisionMenuItem("反馈问题或者建议",Global.Event.GetEvent("editor-md-report"))
			},
			new VisionMenuItem[]{
				new VisionMenuItem("检查更新",VisionGlobalCanvas.UpgradeWindow.ForceCheckUpdate),
				new VisionMenuItem("关于 万彩3D",Global.Event.GetEvent("editor-md-aboutv3d")),

			}
		};
	}
	private VisionMenuItem[][] Create_ToolsGroups() {
		return new VisionMenuItem[][] {
			new VisionMenuItem[]{
				new VisionMenuItem("查找对象"),
				new VisionMenuItem("查找角色")
			},
			new VisionMenuItem[]{
				new VisionMenuItem("自定义"),
				new VisionMenuItem("选项")
			}
		};
	}

	private VisionMenuItem[][] Create_ObjectMenus() {
		return new VisionMenuItem[][] {
			new VisionMenuItem[]{
				new VisionMenuItem("创建空对象"),
				new VisionMenuItem("创建光源"),
				new VisionMenuItem("创建3D对象"),
				new VisionMenuItem("创建移动指令"),
			},
			new VisionMenuItem[]{
				new VisionMenuItem("新建镜头")
			}
		};
	}
	private VisionMenuItem[][] Create_SourceMenu() {
		return new VisionMenuItem[][] {
			new VisionMenuItem[]{
				new VisionMenuItem("打开文件夹"),
				new VisionMenuItem("删除"),
				new VisionMenuItem("重命名"),
				new VisionMenuItem("重新导入")
			},
			new VisionMenuItem[]{
				new VisionMenuItem("导入资源"),
				new VisionMenuItem("导入角色"),
				new VisionMenuItem("导入模型"),
				new VisionMenuItem("导入材质")
			},new VisionMenuItem[]{
				new VisionMenuItem("重新导入全部"),
				new VisionMenuItem("刷新"),
				new VisionMenuItem("重建数据")
			}
		};
	}
	private VisionMenuItem[][] Create_EditMenuGroups() {
		return new VisionMenuItem[][]{
			new VisionMenuItem[]{
				new VisionMenuItem("查找"),
				new VisionMenuItem("统计")
			},
			new VisionMenuItem[]{
				new VisionMenuItem("复制"),
				new VisionMenuItem("剪切"),
				new VisionMenuItem("黏贴"),
				new VisionMenuItem("撤销"),
				new VisionMenuItem("重做"),
			},
			new VisionMenuItem[]{
				new VisionMenuItem("插入", null, null, Create_InSertChild(), false),
				new VisionMenuItem("高级"),
			}
		};
	}

	private VisionMenuItem[][] Create_InsertChildMenus() {
		return new VisionMenuItem[][]{
			new VisionMenuItem[]{
				new VisionMenuItem("角色"),
				new VisionMenuItem("文本"),
				new VisionMenuItem("字幕"),
				new VisionMenuItem("音频"),
				new VisionMenuItem("视频"),
			}
		};
	}
	/// <summary>
	/// The save item gets its shortcut through the initializer after construction: LeftControl
	/// held, with S as the trigger.
	/// </summary>
	private VisionMenuItem[][] Create_FileMenuGroups() {
		return new VisionMenuItem[][]{
			new VisionMenuItem[]{
				new VisionMenuItem("新建对象",CreateAnEmptyObject),
				new VisionMenuItem("编辑对象"),
				new VisionMenuItem("导入对象"),
			},
			new VisionMenuItem[]{
				new VisionMenuItem("新建场景"),
				new VisionMenuItem("保存场景"),
				new VisionMenuItem("另存场景为"),
			},
			new VisionMenuItem[]{
				new VisionMenuItem("新建项目"),
				new VisionMenuItem("打开项目"),
				new VisionMenuItem("保存项目", null, SaveProjectChanges, null, true){longPressed=new []{UnityEngine.KeyCode.LeftControl },Trigger=UnityEngine.KeyCode.S},
                new VisionMenuItem("保存项目为"),
				new VisionMenuItem("另存项目为"),
			},
			new VisionMenuItem[]{
				new VisionMenuItem("返回主页"),
				new VisionMenuItem("退出"),
			}
		};
	}

	/// <summary>
	/// Both handlers only close the popup menu; the second logs the click first.
	/// </summary>
	private void SaveProjectChanges() {
		Close();
	}

	private void CreateAnEmptyObject() {
		UnityEngine.Debug.Log("CraeteEmpty Object Click");
		Close();
	}

	private void Close() {
		MovieDirectorMenu.CloseMenu();
	}
}
