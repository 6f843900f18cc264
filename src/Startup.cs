using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.HttpOverrides;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.WebEncoders;
using Rotativa.AspNetCore;
using System;
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Unicode;
using SMS_Vellaria.DataContext;
using SMS_Vellaria.Variable;

namespace SMS_Vellaria
{
    /// <summary>
    /// Holds service registration and the request pipeline. The order of the Use calls in Configure
    /// decides which middleware runs first on each request.
    /// </summary>
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        // This method gets called by the runtime. Use this method to add services to the container.
        // For more information on how to configure your application, visit https://go.microsoft.com/fwlink/?LinkID=398940
        public void ConfigureServices(IServiceCollection services)
        {
            SMSDbContext.ConnectionString = Configuration.GetConnectionString("SMSConnection");
            services.AddMvc();
            services.AddOptions();
            //세션사용
            services.AddControllersWithViews();
            // Registers session services. Only requests that pass through UseSession in Configure
            // can read or write session values.
            services.AddSession();

            //new 추가 - 웹페이지 한글 사용시 필요한 구문
            services.Configure<WebEncoderOptions>(options =>
            {
                // Allowing every Unicode range lets Razor write Korean text as is, instead of
                // escaping each character as an HTML numeric entity.
                options.TextEncoderSettings = new TextEncoderSettings(UnicodeRanges.All);
            });

            //20200927 추가: CentOS nginx 로 proxy서버 구축시 IIS, Apache 는 기존 forwardheader 사용가능. 
            //그러나 nginx는 proxy 서버에서 proxy서버의 주소를 찾음.
            services.Configure<ForwardedHeadersOptions>(options =>
            {
                // Forwarded headers are honoured only from proxies in this list. Requests from any
                // other address keep their own remote IP and scheme.
                options.ForwardedHeaders = ForwardedHeaders.XForwardedFor | ForwardedHeaders.XForwardedProto;
                options.KnownProxies.Add(IPAddress.Parse("10.0.0.100"));
            });

            //appsettings.json 파일 가져오기
            Action<VarString> setupAction = opt =>
            {
                //// 전문 수신번호
                opt.Re_Phone = Configuration["VarString:Re_Phone"];
                //// 기본정보 아이디
                opt.user_id = Configuration["VarString:user_id"];
                //// 기본정보 회사명
                opt.user_name = Configuration["VarString:user_name"];
                //// 기본정보 통화요금
                opt.user_tel1 = Configuration["VarString:user_tel1"];
                //// 기본정보 문자발송요금
                opt.user_tel2 = Configuration["VarString:user_tel2"];
                //// 기본정보 장문발송요금
                opt.user_tel3 = Configuration["VarString:user_tel3"];
                //// 기본정보 SLT가입여부(true, false)
                opt.user_tel4 = Configuration["VarString:user_tel4"];
                //// 기본정보 단문자차감구분(C,T,F)
                opt.user_tel5 = Configuration["VarString:user_tel5"];
                //// 기본정보 이동통신사 코드
                opt.user_tel6 = Configuration["VarString:user_tel6"];
                //// 기본정보 발신자수신거부번호
                opt.user_tel7 = Configuration["VarString:user_tel7"];
                //// 기본정보 SK아이디
                opt.user_tel8 = Configuration["VarString:user_tel8"];
                //// 기본정보 SK인증KEY
                opt.user_tel9 = Configuration["VarString:user_tel9"];
                //// 기본정보 bills사용여부(true, false)
                opt.user_tel10 = Configuration["VarString:user_tel10"];
                //// 기본정보 전문발송금액
                opt.user_amtqty = Convert.ToDouble(Configuration["VarString:user_amtqty"]);
                //// 기본정보 단문(90Byte)발송 건당요금
                opt.user_unit1 = Convert.ToDouble(Configuration["VarString:user_unit1"]);
                //// 기본정보 선거(1000Byte) 발송 건당요금
                opt.user_unit2 = Convert.ToDouble(Configuration["VarString:user_unit2"]);
                //// 기본정보 수신거부번호1
                opt.GPhone1 = Configuration["VarString:GPhone1"];
                //// 기본정보 수신거부번호2
                opt.GPhone2 = Configuration["VarString:GPhone2"];
                //// 기본정보 수신거부번호3
                opt.GPhone3 = Configuration["VarString:GPhone3"];
                //// 기본정보 수신거부번호4
                opt.GPhone4 = Configuration["VarString:GPhone4"];
                //// 기본정보 수신거부번호5
                opt.GPhone5 = Configuration["VarString:GPhone5"];
                //// 기본정보 수신거부번호6
                opt.GPhone6 = Configuration["VarString:GPhone6"];
                //// 기본정보 수신거부번호7
                opt.GPhone7 = Configuration["VarString:GPhone7"];
                //// 기본정보 수신거부번호8
                opt.GPhone8 = Configuration["VarString:GPhone8"];
                //// 기본정보 수신거부번호9
                opt.GPhone9 = Configuration["VarString:GPhone9"];
                //// 기본정보 수신거부번호10
                opt.GPhone10 = Configuration["VarString:GPhone10"];
            };
            // Registers the settings as options. The delegate runs once, the first time
            // IOptions<VarString>.Value is read.
            services.Configure(setupAction);
            // Also exposes VarString itself as a singleton, so a class can take it in its
            // constructor without IOptions. Every consumer shares that one instance.
            services.AddSingleton(resolver =>
             resolver.GetRequiredService<IOptions<VarString>>().Value);
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // Before everything else, so the scheme and IP forwarded by the proxy are what the
            // exception handler, HSTS and the HTTPS redirection see.
            app.UseForwardedHeaders();

            // The environment comes from ASPNETCORE_ENVIRONMENT. When it is unset the app runs as
            // Production and takes the else branch.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                // Unhandled exceptions re-execute the request at /Home/Error instead of showing
                // the detailed exception page.
                app.UseExceptionHandler("/Home/Error");
                    // HSTS tells browsers to use only HTTPS for this host. It is left out in
                    // Development so localhost is not pinned to HTTPS.
                    app.UseHsts();
                
                
            }

            //20200908 - SMS 관련 세션을 정의해야만 로그인 정보 및 회원정보 관련 데이터 처리가 가능합니다.
            app.UseSession();
            

            // Plain HTTP requests get a redirect to the HTTPS address.
            app.UseHttpsRedirection();
            // Static files are answered here, so those requests never reach routing or a
            // controller.
            app.UseStaticFiles();

            // UseRouting picks the endpoint. Authentication and authorization must sit between it
            // and UseEndpoints to see that choice.
            app.UseRouting();

            app.UseAuthentication();
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                // With these defaults "/" runs Home.Index, and "/Report/List/5" would run
                // Report.List with id 5. The id segment may be left out.
                endpoints.MapControllerRoute(
                    name: "default",
                    pattern: "{controller=Home}/{action=Index}/{id?}");
            });

            //인쇄기능 RotativaConfiguration이용
            //일단 경로만 해줌.(wkhtmltopdf.exe)
            RotativaConfiguration.Setup(env.WebRootPath, "Rotativa");
        }
    }
}
